using UnityEngine;

// One line of a chat: who wrote it, the text and how long ago; the player's own lines sit on the
// right. A dot shows whether the writer is online.
public class PanelMenuAllianceChatObject : MonoBehaviour
{
    public UILabel labelName;
    public UILabel labelMessage;
    public UILabel labelTime;
    public UISprite spriteBubble;
    public UISprite spriteOnline;
    public UITexture texturePic;

    private UIChatMessage _message;

    public void InitChat(bool disable)
    {
        if (disable) DisableChat();
    }

    public void EnableChat(UIChatMessage message, bool instant)
    {
        _message = message;
        labelName.text = string.IsNullOrEmpty(message.displayName) ? message.userName : message.displayName;
        labelMessage.text = message.message;
        labelTime.text = message.TimeAgoTxt;
        if (texturePic != null) texturePic.mainTexture = message.pic;

        float side = message.IsMyMessage ? 1f : -1f;
        spriteBubble.cachedTransform.localScale = new Vector3(side, 1f, 1f);
        labelName.alignment = labelMessage.alignment = message.IsMyMessage ? NGUIText.Alignment.Right : NGUIText.Alignment.Left;

        if (!gameObject.activeSelf) gameObject.SetActive(true);
    }

    public void DisableChat()
    {
        _message = null;
        if (gameObject.activeSelf) gameObject.SetActive(false);
    }

    public void ToggleOnline(bool online)
    {
        spriteOnline.enabled = online && _message != null;
    }
}
