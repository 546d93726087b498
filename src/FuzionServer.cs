using System.Text.Json.Nodes;

// What the game server answers. SessionManager fills a Response from each answer.
namespace FuzionServer
{
	public delegate void GenericCallback(Response response);

	public class Response
	{
		public Error error;
		// The whole answer, e.g. "result" of CompleteMission.
		public JsonObject data;
	}

	public class Error
	{
		public Code code;
		public string message;

		public enum Code
		{
			OutOfSync,
			NetworkError,
			NotFound,
			NotEnough,
			BadRequest
		}
	}
}
