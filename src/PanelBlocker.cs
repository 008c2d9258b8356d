/*
 * Stretches a blocking widget and its box collider past the screen edges, and hides the panel
 * either now or after a delay.
 */
using UnityEngine;
using System.Collections;

public class PanelBlocker : PanelBase
{
    public UIWidget widgetBlock;

    public override void InitializePanel()
    {
        widgetBlock.width = Mathf.CeilToInt(UIManager.RelativeSize.x + 200f);
        widgetBlock.height = Mathf.CeilToInt(UIManager.RelativeSize.y + 200f);
        widgetBlock.GetComponent<BoxCollider>().size = new Vector2(widgetBlock.width, widgetBlock.height);
    }

    public void Disable(float time)
    {
        // Cancels any pending delayed hide, so only the latest call decides when it happens.
        StopAllCoroutines();
        // Coroutines cannot run on an inactive object, so that case and a zero delay hide at once.
        if (time > 0f && gameObject.activeInHierarchy)
        {
            StartCoroutine(DelayedDisableBlocker(time));
        }
        else
        {
            Disable(true);
        }
    }

    IEnumerator DelayedDisableBlocker(float time)
    {
        yield return new WaitForSeconds(time);
        Disable(true);
    }
}
