/*
 * Lays out the toolbox grid as NGUI's UIGrid does, but leaves out children whose
 * ToolBoxItemContainer is empty.
 */
using UnityEngine;

public class ToolBoxGrid : UIGrid {
    public override BetterList<Transform> GetChildList (){
        Transform trans = transform;
        BetterList<Transform> list = new BetterList<Transform>();

		for (int i = 0; i < trans.childCount; ++i){
            Transform t = trans.GetChild(i);
            // Each child is expected to hold a ToolBoxItemContainer. Empty ones are skipped before
            // the hideInactive test.
            var container = t.GetComponentInChildren<ToolBoxItemContainer>();
            if (container.IsEmpty)
            {
                continue;
            }
			if (!hideInactive || (t && NGUITools.GetActive(t.gameObject)))list.Add(t);
		}

		if (sorting != Sorting.None)
        {
			if (sorting == Sorting.Alphabetic) list.Sort(UIGrid.SortByName);
			else if (sorting == Sorting.Horizontal) list.Sort(UIGrid.SortHorizontal);
			else if (sorting == Sorting.Vertical) list.Sort(UIGrid.SortVertical);
			else if (onCustomSort != null) list.Sort(onCustomSort);
			else Sort(list);
		}
		return list;
	}
}
