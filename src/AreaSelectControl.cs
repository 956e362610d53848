/*
 * A drag-scrolled picker column over LocalAreaInfo entries that highlights whichever row sits on
 * the sibling HighlightTarget and records its text in SelectStr. Init rebuilds the rows from the
 * first child as a template and sets the content's resting offset. It then waits one frame before
 * styling rows and cascading the selection. Dragging moves the content in whole-row steps and
 * wraps rows between the ends. A _State column fills the sibling "City" column and a _City column
 * fills "Country", each through the selected entry's cidx range into HallUIHandler.AllCurAreaInfo,
 * so the columns chain State to City to Country.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using JsonFx.Json;

using Pathfinding.Serialization.JsonFx;



public class AreaSelectControl : MonoBehaviour , IBeginDragHandler, IDragHandler, IEndDragHandler
{

    /// <summary>
    /// Chooses the branch in updateChildUI: _State feeds the "City" sibling, _City feeds "Country",
    /// and _Country feeds nothing.
    /// </summary>
    public ItemType _itemType;

    [HideInInspector]
    private int dateItemNum;
    [HideInInspector]
    public string SelectStr;
    /// <summary>
    /// Holds the GameObject name of the highlighted row; InstantiateData names each clone after its
    /// index in m_itemStrArray, so updateChildUI parses it back into that index.
    /// </summary>
    private string selectedObjName;//当前选中对象的原始索引

    HallUIHandler.LocalAreaInfo[] m_itemStrArray;
    RectTransform conentRect;
    RectTransform targetRec;

    Vector3 oldDragPos;
    Vector3 newDragPos;
    public AnimationCurve curve_scale;
    public AnimationCurve curve_color;

    /// <summary>
    /// One row's step, used by every drag and wrap: the first row's height plus half the layout
    /// spacing.
    /// </summary>
    float itemHeight;
    float contentParentHeight;
    float itemHeight_min;
    float itemHeight_max;
    /// <summary>
    /// The content's resting y, which UpdateEx pulls back to after each step: 0 for an odd row
    /// count, (itemHeight + 5) / 2 for an even one.
    /// </summary>
    float conentLimit;

    float conentSpacing;

    int itemNum = 0;
    Color itemColor_hig = new Color32(0, 0, 0, 255);
    List<Text> textList = new List<Text>();

    /// <summary>
    /// 初始化数据
    /// </summary>
    public void Init(HallUIHandler.LocalAreaInfo[] itemStrArray)
    {
        // InstantiateData appends to textList, so the old column's Text entries must go first;
        // they belong to children that are about to be destroyed.
        textList.Clear();

        m_itemStrArray = itemStrArray;
        conentRect = transform.Find("Content").GetComponent<RectTransform>();
        targetRec = transform.parent.Find("HighlightTarget").GetComponent<RectTransform>();

        InstantiateData();
        // A null array counts as one row, matching the single placeholder that InstantiateData
        // shows in that case.
        itemNum = itemStrArray == null ? 1 : itemStrArray.Length;

        contentParentHeight = conentRect.parent.GetComponent<RectTransform>().sizeDelta.y;
        conentSpacing = conentRect.GetComponent<VerticalLayoutGroup>().spacing / 2;

        // Example: a 40-high text with a layout spacing of 10 gives conentSpacing 5 and itemHeight
        // 45.
        itemHeight = textList[0].rectTransform.sizeDelta.y + conentSpacing;

        // With itemHeight 45 and 4 rows, conentLimit is (45 + 5) / 2 = 25; with 3 rows it is 0.
        if (itemNum % 2 == 0)
        {
            conentLimit = (itemHeight + 5) / 2;
        }
        else
        {
            conentLimit = 0;
        }

        conentRect.anchoredPosition = new Vector2(conentRect.anchoredPosition.x, conentLimit);
        StartCoroutine(firstUpdate());
        // The coroutine above has already paused at its first yield, so these resets happen before
        // ItemList can set a new selection on the next frame.
        SelectStr = string.Empty;
        selectedObjName = null;
    }


    // Update index and text
    private void updateChildUI()
    {
        if (_itemType == ItemType._State && m_itemStrArray != null && selectedObjName != null)
        {
            HallUIHandler hall = FindObjectOfType<HallUIHandler>();
            if (hall == null){ return;}
            HallUIHandler.AllAreaInfo totalInfo = hall.AllCurAreaInfo;

            // selectedObjName is the clone's index, so this picks the LocalAreaInfo shown in the
            // highlighted row.
            HallUIHandler.LocalAreaInfo areaInfo = m_itemStrArray[int.Parse(selectedObjName)];

            if (areaInfo.cidx != null && areaInfo.cidx.Length == 2)
            {
                // cidx is an inclusive [first, last] range into totalInfo.City; cidx {3, 5} copies
                // the entries at 3, 4 and 5 into a 3-element array.
                HallUIHandler.LocalAreaInfo[] Cities = new HallUIHandler.LocalAreaInfo[areaInfo.cidx[1] - areaInfo.cidx[0] + 1];
                int cityIdx = 0;
                Debug.Log("城市起始索引为：" +  areaInfo.cidx[0] + " : " + areaInfo.cidx[1]);
                for (int i = areaInfo.cidx[0]; i <= areaInfo.cidx[1]; i++)
                {
                    Cities[cityIdx++] = totalInfo.City[i];
                }
                // The City column's own firstUpdate then runs updateChildUI a frame later, which
                // refills Country, so one State change cascades down both columns.
                transform.parent.Find("City").GetComponent<AreaSelectControl>().Init(Cities);

            }
        }
        else if (_itemType == ItemType._City && m_itemStrArray != null && selectedObjName != null)
        {
            HallUIHandler hall = FindObjectOfType<HallUIHandler>();
            if (hall == null) { return; }
            HallUIHandler.AllAreaInfo totalInfo = hall.AllCurAreaInfo;


            HallUIHandler.LocalAreaInfo areaInfo = m_itemStrArray[int.Parse(selectedObjName)];

            if (areaInfo.cidx != null && areaInfo.cidx.Length == 2)
            {
                HallUIHandler.LocalAreaInfo[] Countries = new HallUIHandler.LocalAreaInfo[areaInfo.cidx[1] - areaInfo.cidx[0] + 1];
                int countyIdx = 0;
                Debug.Log("县区起始索引为：" + areaInfo.cidx[0] + " : " + areaInfo.cidx[1]);
                for (int i = areaInfo.cidx[0]; i <= areaInfo.cidx[1]; i++)
                {
                    Countries[countyIdx++] = totalInfo.County[i];
                }
                transform.parent.Find("Country").GetComponent<AreaSelectControl>().Init(Countries);
            }
            else
            {
                // A city without a two-element cidx resets Country to the single placeholder row;
                // the State branch has no matching else, so City keeps its previous rows there.
                transform.parent.Find("Country").GetComponent<AreaSelectControl>().Init(null);
            }
        
        }
    }

    /// <summary>
    /// 需要刷新两次 发现问题只刷新一次时，列表中心需偏移一个
    ///因为Text的布局系统特性需要使用所有才能优化布局
    /// </summary>
    /// <returns></returns>
    private IEnumerator firstUpdate()
    {
        // Waits one frame so the layout group has positioned the new rows before ItemList reads
        // their world positions.
        yield return null;
        ItemList();
        updateChildUI();
    }



    private void InstantiateData()
    {
        GameObject cloneObj;
        List<Transform> oldChildren = new List<Transform>();

        // Child 0 is the template. The children are listed before cloning, so only the old ones,
        // template included, are destroyed afterwards, and Unity's Destroy takes effect after the
        // current frame.
        Transform initBaseObj = conentRect.GetChild(0);//初始顶部位置的模板
        for (int i = 0; i < conentRect.childCount; i++)
        {
            oldChildren.Add(conentRect.GetChild(i));
        }

        if (m_itemStrArray != null && m_itemStrArray.Length > 0)
        {
            for (int i = 0; i < m_itemStrArray.Length; i++)
            {
                cloneObj = Instantiate(initBaseObj.gameObject, conentRect);
                cloneObj.SetActive(true);
                cloneObj.GetComponent<Text>().text = m_itemStrArray[i].fullname;
                cloneObj.name = i.ToString();
                textList.Add(cloneObj.GetComponent<Text>());
                
                // ShowItem still sees itemNum and itemHeight from the previous Init here, because
                // both are reassigned only after InstantiateData returns.
                ShowItem(true);
            }
            for (int i = 0; i < oldChildren.Count; i++)
            {
                Destroy(oldChildren[i].gameObject);
            }
        }
        else
        {
            // With no entries, the template itself becomes the single visible row showing "无", and
            // every other child is destroyed.
            oldChildren[0].gameObject.SetActive(true);
            oldChildren[0].GetComponent<Text>().text = "无";
            textList.Add(oldChildren[0].GetComponent<Text>());
            for (int i = 1; i < conentRect.childCount; i++)
            {
                Destroy(oldChildren[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Wraps one row across the ends. The true case moves child 0 to index itemNum-1 once it rises
    /// above -itemHeight; the false case moves child itemNum-1 to the front once it drops below
    /// -itemHeight*itemNum. With itemHeight 45 and 4 rows, the bounds are -45 and -180.
    /// </summary>
    private void ShowItem(bool isIncreaseOrdecrease)
    {
        //默认为 增长显示
        itemHeight_min = -itemHeight *  1;
        itemHeight_max = -itemHeight * itemNum;

        if (isIncreaseOrdecrease)
        {//边界检测 critical exception
            if (conentRect.GetChild(0).GetComponent<RectTransform>().anchoredPosition.y > itemHeight_min)
            {
                conentRect.GetChild(0).SetSiblingIndex(itemNum - 1);
            }
        }
        else
        {
            if (conentRect.GetChild(itemNum - 1).GetComponent<RectTransform>().anchoredPosition.y < itemHeight_max)
            {
                conentRect.GetChild(itemNum - 1).SetSiblingIndex(0);

            }
        }

    }
    #region TextItem and C key event

    private void ItemList()
    {


        foreach (var item in textList)
        {

            // The vertical world-space gap to the highlight is divided by the viewport height, and
            // the curves map that fraction to shrink and fade amounts. For a 300-high viewport and
            // a 150 gap, both curves are evaluated at 0.5.
            float distance = Mathf.Abs(((item.GetComponent<RectTransform>().position.y - targetRec.position.y)));
            float scale = Mathf.Abs(curve_scale.Evaluate(distance / contentParentHeight));
            float fade = Mathf.Abs(curve_color.Evaluate(distance / contentParentHeight));


            // Only a row within 10 units of the target is selected. If none qualifies, SelectStr
            // and selectedObjName keep their earlier values.
            if (distance < 10) // 获取被选择的item
            {
                item.color = itemColor_hig;
                SelectStr = item.text;
                selectedObjName = item.name;
            }
            else
            {
                item.color = new Color(0, 0, 0, 1 - fade);
            }
            //缩放
            item.GetComponent<RectTransform>().localScale = new Vector3(1 - scale, 1 - scale, 1 - scale);
        }
    }

    /// <summary>
    /// After a drag step, this pulls the content back toward conentLimit one row at a time and
    /// wraps a row to the opposite end. The two checks run in sequence on the updated position.
    /// </summary>
    private void UpdateEx()
    {
        if (conentRect.anchoredPosition.y > conentLimit)
        {
            ShowItem(true);
            conentRect.anchoredPosition = new Vector2(conentRect.anchoredPosition.x, conentRect.anchoredPosition.y - itemHeight);
        }
        if (conentRect.anchoredPosition.y < conentLimit)
        {
            ShowItem(false);
            conentRect.anchoredPosition = new Vector2(conentRect.anchoredPosition.x, conentRect.anchoredPosition.y + itemHeight);
        }
    }



    private void SetDraggedPosition(PointerEventData eventData)
    {
        // Only the boolean result is used, as a test that the pointer maps onto the content's
        // plane. newDragPos is then replaced with the raw screen position, so drag distances are
        // in screen pixels.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(conentRect, eventData.position, eventData.pressEventCamera, out newDragPos))
        {
            newDragPos = eventData.position;
            // Content moves only after the pointer has travelled a full itemHeight. oldDragPos
            // advances by exactly itemHeight, so the remainder carries over. With itemHeight 45, a
            // 100-pixel drag up makes one step per event until less than 45 is left.
            if (Mathf.Abs(newDragPos.y - oldDragPos.y) >= itemHeight)
            {
                if (newDragPos.y > oldDragPos.y)
                {
                    conentRect.anchoredPosition = new Vector2(conentRect.anchoredPosition.x, conentRect.anchoredPosition.y + itemHeight);
                    oldDragPos += new Vector3(0, itemHeight, 0);
                    ItemList();

                }
                else
                {
                    conentRect.anchoredPosition = new Vector2(conentRect.anchoredPosition.x, conentRect.anchoredPosition.y - itemHeight);
                    oldDragPos -= new Vector3(0, itemHeight, 0);
                    ItemList();
                }
            }
        }
    }
    #endregion

    #region DOTween.Pro

    public void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log("开始拖拽");
        // This is the reference point for whole-row stepping in SetDraggedPosition.
        oldDragPos = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        SetDraggedPosition(eventData);
        UpdateEx();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Debug.Log("结束拖拽");
        SetDraggedPosition(eventData);
        UpdateEx();
        Debug.Log("选中了" + SelectStr);
        // The child column is refilled only when a drag ends, not on every step.
        updateChildUI();
    }
    #endregion
    public enum ItemType
    {
        _State  = 0,
        _City = 1,
        _Country = 2,   
    }
}
