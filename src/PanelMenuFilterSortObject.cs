/*
 * Shows one sort button's label, arrow direction and active state, and forwards presses, with its
 * key, to the owning panel's FilterSort.
 */
using UnityEngine;

public class PanelMenuFilterSortObject : MonoBehaviour {
  //Inspector
  public UILabel labelSort;
  public UISprite spriteSort;
  public UISprite spriteBorder;

  //Internal
  private eFilterSort _sort;
  private PanelMenuFilterObject filter = null;

  //Properties
  public eFilterSort Sort {
    get { return _sort; }
  }

  //Public Methods
  public void InitSort(PanelMenuFilterObject f) {
    filter = f;
  }

  public void EnableSort(eFilterSort sort, string text) {
    _sort = sort;
    labelSort.text = text;

    if (gameObject.activeSelf == false) {
      gameObject.SetActive(true);
    }
  }

  public void ToggleSort(bool active, int dir) {
    // Direction 1 leaves the arrow unrotated, and any other value flips it 180 degrees. An
    // inactive button is dimmed to half alpha.
    spriteSort.cachedTransform.localRotation = Quaternion.Euler(0f, 0f, (dir == 1) ? 0f : 180f);
    spriteBorder.applyGradient = active;
    GetComponent<UIWidget>().alpha = (active) ? 1f : 0.5f;
  }

  public void DisableSort() {
    if (gameObject.activeSelf == true) {
      gameObject.SetActive(false);
    }
  }

  //Button Events
  private void OnButton_Select() {
    // Presses before InitSort has run are ignored.
    if (filter != null) {
      filter.FilterSort(this, _sort);
    }
  }
}
