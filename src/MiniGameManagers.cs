using UnityEngine;

// The scene's managers that MiniGameBaseManager finds.
public class InitiativeManager : MonoBehaviour { }
public class EnemyManager : MonoBehaviour { }
public class MissionManager : MonoBehaviour { }
public class PlayerManager : MonoBehaviour { }
public class VisitorManager : MonoBehaviour { }
