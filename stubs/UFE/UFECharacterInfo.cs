// Stand-in for the fighting engine's UFECharacterInfo: a fighter's name, side, life and moves.
using UnityEngine;

public enum CombatStances { Stance1, Stance2, Stance3, Stance4, Stance5 }

public class UFECharacterInfo : ScriptableObject
{
    public string characterName;
    public int playerNum;
    public float lifePoints;
    public float currentLifePoints;
    public CombatStances currentCombatStance = CombatStances.Stance1;
    public MoveInfo[] moves = new MoveInfo[0];
}
