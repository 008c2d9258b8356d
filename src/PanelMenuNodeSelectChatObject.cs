using UnityEngine;

// The chat button of the node map, shown while the alliance event's chat is connected, with a
// badge counting the unread lines. Its tap is wired to PanelMenuNodeSelect's OnButton_Chat.
public class PanelMenuNodeSelectChatObject : MonoBehaviour
{
    public GameObject objBadge;
    public UILabel labelBadge;

    public void EnableChat()
    {
        if (!gameObject.activeSelf) gameObject.SetActive(true);
    }

    public void DisableChat()
    {
        if (gameObject.activeSelf) gameObject.SetActive(false);
    }

    public void SetBadge(int count)
    {
        objBadge.SetActive(count > 0);
        labelBadge.text = count > 99 ? "99+" : count.ToString();
    }
}
