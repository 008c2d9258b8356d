/*
 * Shows a donor row with the donor's name coloured red by NGUI markup. Detail mode adds the cash,
 * hustle and stable credit values; the disable method hides the row.
 */
using UnityEngine;

public class TreasuryDetailDonorItem : MonoBehaviour
{
	public UILabel details;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void EnableDonorMember(WalletDonation donorStats, bool isDetail = false)
	{
		base.gameObject.SetActive(true);
		if (isDetail)
		{
			details.text = string.Format("[ff0000]{0}[-]   Cash {1}    Hustle {2}  Stable {3}", donorStats.userName, donorStats.m_Credit.m_cash, donorStats.m_Credit.m_hustle, donorStats.m_Credit.m_stable);
		}
		else
		{
			details.text = $"[ff0000]{donorStats.userName}[-]";
		}
	}

	public void DisableDonorMember()
	{
		base.gameObject.SetActive(false);
	}
}
