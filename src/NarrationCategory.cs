/// <summary>
/// Serializable narration categories: none, or a season intro, generic or outro.
/// </summary>
[System.Serializable]
public enum NarrationCategory {
	None,
	Season_Intro,
	Season_Generic,
	Season_Outro
}
