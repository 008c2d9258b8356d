/*
 * Holds an upgrade level plus a private key, both tagged SO.
 */
using UnityEngine;

public class CharacterUpgrades
{
	[SO]
	private string		m_key;
	[SO]
	public int			upgradeLevel;

	public CharacterUpgrades()
	{
	}
}
