/*
 * Declares an empty MonoBehaviour that can be attached to objects but adds no behaviour.
 */
using UnityEngine;
using ZalreLia.Utilities;
using I2.Loc;

public class GameForceUpdate : MonoBehaviour {

}
