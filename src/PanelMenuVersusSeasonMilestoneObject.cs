/// <summary>
/// Panel menu versus season milestone object.
/// </summary>
public class PanelMenuVersusSeasonMilestoneObject : UnityEngine.MonoBehaviour
{
	public UILabel labelRespect;
	public UISprite spriteMilestone;

	/// <summary>
	/// Values of 1000 and above are shown in thousands, with one decimal only when there is a
	/// remainder: 2500 gives "2.5k" and 3000 gives "3k". Smaller values are floored, so 750.9 gives
	/// "750".
	/// </summary>
	public void EnableMilestone( double milestone, double score, UnityEngine.Vector3 pos )
	{
		if( milestone >= 1000.0 )
			if( milestone % 1000 > 0 )
				labelRespect.text = string.Format( "{0}k", string.Format( "{0:F1}", ( float )milestone / 1000 ) );
			else
				labelRespect.text = string.Format( "{0}k", string.Format( "{0:F0}", ( float )milestone / 1000 ) );
		else
			labelRespect.text = UnityEngine.Mathf.FloorToInt( ( float )milestone ).ToString();

		// Greyed out once the score reaches the milestone, and white while it is still below.
		spriteMilestone.color = score < milestone ? UnityEngine.Color.white : new UnityEngine.Color( 0.5f, 0.5f, 0.5f, 1 );

		transform.localPosition = pos;

		if( !gameObject.activeSelf )
		{
			gameObject.SetActive( true );
		}
	}

	public void DisableMilestone()
	{
		if( gameObject.activeSelf )
		{
			gameObject.SetActive( false );
		}
	}
}
