// Stand-in for the fighting engine's input controllers (UFEController, AbstractInputController, InputController): the buttons a side presses reach its ControlsScript.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public enum ButtonPress { Forward, Back, Up, Down, Button1, Button2, Button3, Button4, Button5, Button6, Button7, Button8, Button9, Button10, Button11, Button12, Start, NONE }

public class AbstractInputController : MonoBehaviour
{
    public ReadOnlyCollection<InputReferences> inputReferences = new List<InputReferences>().AsReadOnly();
    protected List<ButtonPress> m_pressed = new List<ButtonPress>();
    public virtual void ClearAllInputs() { m_pressed.Clear(); }
}

public class InputController : AbstractInputController { }

public class UFEController : MonoBehaviour
{
    public AbstractInputController humanController;
    public AbstractInputController cpuController;
    public ControlsScript controlsScript;
    public bool isCPU;
}
