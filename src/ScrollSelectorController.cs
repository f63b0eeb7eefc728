/*
 * Abstract contract for a selector driven by a circular scroll: how many elements it has, which
 * one is selected, and callbacks for selection changes, index changes and the starting elements.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class ScrollSelectorController : MonoBehaviour {
    public abstract int ElementsCount { get; }
    public abstract int SelectedElementIndex { get; }

    public abstract void OnSelectedElementChanged(CircularScrollElement selectedElement);
    public abstract void OnElementChangedIndex(CircularScrollElement element);
    public abstract void InitStartingElements(List<CircularScrollElement> elements);
}
