/*
 * Holds no state or behaviour; its only constructor is empty.
 */
using UnityEngine;

public class LevelUpMaterialManager {
	public LevelUpMaterialManager() {
	}
}
