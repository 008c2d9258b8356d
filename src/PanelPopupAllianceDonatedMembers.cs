/*
 * Lists alliance members with their donated amounts. ShowPopup appends a cleared sender for each
 * member whose user name has no sender, so non-donors also appear. LoadUsers then sorts the list
 * and adds one row per entry to the grid.
 */
using BriviTec;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PanelPopupAllianceDonatedMembers : PopUpBase
{
	public UIGrid gridDonation;

	public void ShowPopup(List<BriviTec.RG_ItemSender> itemSenders, List<RG_User> users)
	{
        {
            int i = 0;
            for (; i < users.Count; ++i)
            {
                // Members are matched by userName, and new entries are appended to the caller's
                // own list.
                if (itemSenders.Find(s => s.user.userName == users[i].userName) == null)
                {
                    BriviTec.RG_ItemSender itemSender = new BriviTec.RG_ItemSender();
                    itemSender.Clear();
                    itemSender.user = users[i];
                    itemSenders.Add(itemSender);
                }
            }

            if (itemSenders != null && itemSenders.Count > 0)
            {
                LoadUsers(itemSenders);
            }
        }
    }

	private void LoadUsers(List<BriviTec.RG_ItemSender> senders)
	{
		// Largest quantity comes first, and ties are ordered by name. Quantities 5, 9, 5 for C, A,
		// B give A, B, C.
		senders = senders.OrderByDescending(s => s.quantity).ThenBy(s => s.user.name).ToList();
		int i = 0;
		int len = senders.Count;
		GameObject obj = null;
		GameObject prefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupAllianceDonatedMembersObject");
		PanelPopupAllianceDonatedMembersObject item = null;
		for (; i < len; ++i)
		{
			obj = NGUITools.AddChild(gridDonation.gameObject, prefab);
			// Rows are named with a two-digit index such as DonationPlayer_03. Amounts are
			// floored, so 12.7 shows as 12.
			obj.name = "DonationPlayer_" + i.ToString("00");

			item = obj.GetComponent<PanelPopupAllianceDonatedMembersObject>();
			item.labelPlayerName.text = string.Empty + senders[i].user.name;
			item.labelDonatedAmount.text = string.Empty + Mathf.FloorToInt(senders[i].quantity);
		}
		gridDonation.Reposition();
	}
}

public class PanelPopupAllianceDonatedMembersObject : MonoBehaviour
{
	public UILabel labelPlayerName;

	public UILabel labelDonatedAmount;
}
