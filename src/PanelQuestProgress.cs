/*
 * Declares an empty PanelBase subclass that adds nothing of its own.
 */
using UnityEngine;


public class PanelQuestProgress : PanelBase {
}
