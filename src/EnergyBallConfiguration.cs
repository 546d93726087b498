/*
 * Picks six attack prefabs for the player's energy ball from a three-card squad. The leader
 * supplies the core, the first follower the orbit, and the second follower the tail. Each part
 * gets one prefab for evolution stage and one for rarity. Each prefab is loaded from Resources by
 * a path built from the affinity name, the part, the kind and a number.
 */
using UnityEngine;

public class EnergyBallConfiguration
{
	public static EnergyBallConfiguration FromSquad (UserCard leader, UserCard follower1, UserCard follower2) {
		
		EnergyBallConfiguration configuration = new EnergyBallConfiguration ();
		
		string aFrag, bFrag, cFrag;
		
		int aEvoStage;
		int aRarity;
		// A missing leader falls back to Neutral with stage 1 and rarity 1.
		if (leader != null) {
			aFrag = AffinityFragment (leader.cardDM.affinity);
			aEvoStage = leader.cardDM.evolutionStage;
			// Rarity is clamped to 1..5, so rarity 7 loads "…CoreRa5"; evolution stage is used
			// unclamped.
			aRarity = Mathf.Clamp (leader.cardDM.rarity, 1, 5);
		}
		else {
			aFrag = AffinityFragment (Affinity.Neutral);
			aEvoStage = 1;
			aRarity = 1;
		}
		
		int bEvoStage;
		int bRarity;
		if (follower1 != null) {
			bFrag = AffinityFragment (follower1.cardDM.affinity);
			bEvoStage = follower1.cardDM.evolutionStage;
			bRarity = Mathf.Clamp (follower1.cardDM.rarity, 1, 5);
		} else {
			// A missing follower reuses the leader's affinity fragment, with stage and rarity 1.
			bFrag = aFrag;
			bEvoStage = 1;
			bRarity = 1;
		}
		
		int cEvoStage;
		int cRarity;
		if (follower2 != null) {
			cFrag = AffinityFragment (follower2.cardDM.affinity);
			cEvoStage = follower2.cardDM.evolutionStage;
			cRarity = Mathf.Clamp (follower2.cardDM.rarity, 1, 5);
		} else {
			cFrag = aFrag;
			cEvoStage = 1;
			cRarity = 1;
		}
		
		// Example: a Fire leader at stage 2 loads "PlayerAttacks/FireCoreEv2"; "as GameObject"
		// gives null if the asset is absent.
		configuration.coreEv = Resources.Load ("PlayerAttacks/" + aFrag + "CoreEv" + aEvoStage) as GameObject;
		configuration.coreRa = Resources.Load ("PlayerAttacks/" + aFrag + "CoreRa" + aRarity) as GameObject;
		
		configuration.orbitEv = Resources.Load ("PlayerAttacks/" + bFrag + "OrbitEv" + bEvoStage) as GameObject;
		configuration.orbitRa = Resources.Load ("PlayerAttacks/" + bFrag + "OrbitRa" + bRarity) as GameObject;
		
		configuration.tailEv = Resources.Load ("PlayerAttacks/" + cFrag + "TailEv" + cEvoStage) as GameObject;
		configuration.tailRa = Resources.Load ("PlayerAttacks/" + cFrag + "TailRa" + cRarity) as GameObject;
		
		return configuration;
	}
	
	private static string AffinityFragment (Affinity affinity)
	{
		switch (affinity) {
		case Affinity.Neutral:
			return "Neutral";
		case Affinity.Death:
			return "Death";
		case Affinity.Earth:
			return "Earth";
		case Affinity.Fire:
			return "Fire";
		case Affinity.Water:
			// Water maps to the "Ice" asset prefix; any other unlisted affinity yields an empty
			// prefix, such as "CoreEv1".
			return "Ice";
		default:
			return string.Empty;
		}
	}
	
	public GameObject coreEv;
	public GameObject coreRa;
	public GameObject orbitEv;
	public GameObject orbitRa;
	public GameObject tailEv;
	public GameObject tailRa;
}
