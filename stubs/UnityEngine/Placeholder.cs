// Stand-in for the Unity engine (UnityEngine.dll): plain headless types that let the game run on .NET.
namespace UnityEngine { }
