using UnityEngine;
using System.Collections.Generic;
 
/// <summary>
/// Radio-style group: at most one listed checkbox stays checked after a selection.
/// </summary>
public class CheckboxGroup : GUIControl
{
    public List<CheckBox> checkboxes = new List<CheckBox>();
    private List<Transform> _items = new List<Transform>();

	protected override void OnAwake()
	{
		_items = new List<Transform>();
	    foreach (var item in checkboxes)
	    {
			_items.Add(item.transform);
	    }
	}
	
	public int Count
	{
	    get { return checkboxes.Count; }
	}
	
	public void Select(int index)
	{
	    // Out-of-range indexes are ignored.
	    if (index < 0 || index >= Count)
	    {
	        return;
	    }
		
	    Select(checkboxes[index]);
	}

	public void Select(CheckBox chk)
	{
	    for (int i = 0; i < Count; ++i)
	    {
	        CheckBox chkbox = checkboxes[i];
	        if (chkbox != chk)
	        {
	            chkbox.IsChecked = false;
	        }
	    }
	    chk.IsChecked = true;
	}

    /// <summary>
    /// A tap on a listed checkbox (the message it sends upwards to this group) selects it; its
    /// own input handling has toggled it already, so a tap on the checked one keeps it checked.
    /// </summary>
    void OnCheckboxIsCheckChanged(CheckBox chk)
    {
        if (checkboxes.Contains(chk))
        {
            Select(chk);
        }
    }

    /// <summary>
    /// Tapping the already-checked box is consumed without change, so a selection can never be
    /// cleared by tapping.
    /// </summary>
    protected override bool OnReceiveInput(Transform tx) 
    {
		if(!_items.Contains(tx))
			return false;
		
	    CheckBox chkbox = null;
	    for (int i = 0; i < Count; ++i)
	    {
	        CheckBox chk = checkboxes[i];
	        if (chk.transform == tx)
	        {
	            if (chk.IsChecked)
	            {
	                return true;
	            }
	            chkbox = chk;
	            break;
	        }
	    }
        Select(chkbox);
        
        return true;
    }
}
