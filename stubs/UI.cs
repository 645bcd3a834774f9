// Stand-in for UnityEngine.UI: a Text holds its string; a Button calls its listeners when clicked.
using System;

namespace UnityEngine.UI;

public class Text : Component {
    public string text = "";
}

public class Button : MonoBehaviour {
    public ButtonClickedEvent onClick;
    void OnMouseUpAsButton() => onClick.Invoke();
}

// A struct, so that a copied button keeps its own listeners.
public struct ButtonClickedEvent {
    Action calls;
    public void AddListener(Action call) => calls += call;
    public void Invoke() => calls?.Invoke();
}
