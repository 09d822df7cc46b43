/*
 * A PropertyAttribute subclass that stores an optional header text and three flags for dragging,
 * an add button and a remove button. Each flag is true unless false is passed.
 */
using UnityEngine;

public class ReorderableAttribute : PropertyAttribute
{
    public string header;
    public bool draggable;
    public bool displayAddButton;
    public bool displayRemoveButton;

    public ReorderableAttribute(string header = null, bool draggable = true, bool addButton = true, bool removeButton = true)
    {
        this.header = header;
        this.draggable = draggable;
        displayAddButton = addButton;
        displayRemoveButton = removeButton;
    }
}
