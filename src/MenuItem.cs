/*
 * An inventory slot that shows an item's sprite and, while highlighted, feeds that item to the
 * inventory tooltip. Init must run before Update can use the handler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuItem : Selectable, IPointerEnterHandler, IPointerExitHandler
{
    ItemData data;
    InventoryHandler handler;

    bool pointerHovering;

    BaseEventData eventData;

    public void Init(ItemData data, InventoryHandler handler)
    {
        this.data = data;
        this.handler = handler;

        transform.GetChild(0).GetComponent<Image>().sprite = data.sprite;
    }

    private void Update()
    {
        if (IsHighlighted(eventData))
        {
            
            // Called every frame, which keeps the tooltip's hover timer alive; the target is
            // offset 100 units on each axis.
            handler.UpdateDataPanel(data, transform.position + Vector3.one * 100);
        }
    }

}
