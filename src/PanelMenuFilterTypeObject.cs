/*
 * A filter toggle set up with a type and index, which finds the nearest parent panel on Awake and
 * reports its presses to FilterType.
 */
using UnityEngine;

public class PanelMenuFilterTypeObject : MonoBehaviour {
  //Inspector
  public eFilterType type;
  public int typeIndex;

  public UISprite spriteFilter;
  public UISprite spriteBorder;

  //Internal
  private PanelMenuFilterObject filter = null;

  //Private Methods
  private void Awake() {
    filter = NGUITools.FindInParents<PanelMenuFilterObject>(gameObject);
  }

  //Public Methods
  public void ToggleFilter(bool toggle) {
    // spriteFilter is optional, while spriteBorder is always updated.
    if (spriteFilter != null) {
      spriteFilter.applyGradient = toggle;
    }

    spriteBorder.applyGradient = toggle;
    GetComponent<UIWidget>().alpha = (toggle) ? 1f : 0.5f;
  }

  //Button Events
  private void OnButton_Select() {
    if (filter != null) {
      filter.FilterType(this, type, typeIndex);
    }
  }
}
