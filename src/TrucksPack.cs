/*
 * Declares the level pack and truck type enumerations.
 */
using UnityEngine;

public enum LevelPack {
	Standard,
	Demolition
}

public enum TruckType {
	Bulldozer,
	Crane,
	Hovercraft
}
