/*
 * Holds no state; its constructor and TestFunction have empty bodies.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BasicCurrency {
	public BasicCurrency() {
    }

	public void TestFunction() {
	}
}
