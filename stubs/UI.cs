// Stand-in for UnityEngine.UI.
using System;

namespace UnityEngine.UI;

public class Text : Component {
    public string text = "";
}

public class Button : MonoBehaviour {
    public ButtonClickedEvent onClick;
    void OnMouseUpAsButton() => onClick.Invoke();
}

// A struct: a copied button keeps its own listeners.
public struct ButtonClickedEvent {
    Action calls;
    public void AddListener(Action call) => calls += call;
    public void Invoke() => calls?.Invoke();
}
