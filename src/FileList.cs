/*
 * Lists the XML files of a directory as instantiated items under the items object and scrolls them
 * vertically. The scrollbar callback sets the top offset, and ArrangeListItems restacks the items
 * from it and hides those outside the size box. Selection is tracked here, and each item is told
 * whether it is highlighted.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

[Serializable]
public class FileList : MonoBehaviour
{
	public Scrollbar scrollbar;
	public GameObject listItemPrefab;
	public GameObject items;
	public float spacing = -1.2f;
	public Vector3 size;

	private List<FileListItem> listItems = new List<FileListItem>();
	private float top = 0.0f;
	private float height;
	private FileListItem selectedItem;

	public virtual void Start()
	{
		this.scrollbar.Register(this.OnScroll);
	}
	
	public virtual void OnDestroy()
	{
		this.scrollbar.Unregister(this.OnScroll);
	}

	public virtual void LoadFiles(string directory)
	{
		this.Clear();

		// we can only load xml files
		string[] files = Directory.GetFiles(directory, "*.xml");
		
		foreach (string file in files)
		{
			GameObject obj = (GameObject)Instantiate(this.listItemPrefab, this.items.transform.position, this.items.transform.rotation);
			obj.transform.parent = this.items.transform;
			
			FileListItem listItem = obj.GetComponent<FileListItem>();
			listItem.Init(file);
			this.listItems.Add(listItem);
		}
		
		this.ArrangeListItems();	
	}
	
	public virtual void OnScroll(float position)
	{
		// height comes from the last arrange. With 10 items, spacing -1.2 and size.y -6, height is
		// -12 and top runs from 0 to 6, which at the far end puts the last item at -4.8.
		this.top = Mathf.Lerp(0.0f, -height + this.size.y, position);
		this.ArrangeListItems();
	}
	
	public virtual void ArrangeListItems()
	{
		float position = this.top;
		this.height = this.listItems.Count * this.spacing;
		
		foreach (FileListItem item in this.listItems)
		{
			Vector3 itemPosition = item.transform.localPosition;
			itemPosition.y = position;
			item.transform.localPosition = itemPosition;
			
			// Visible only while its top edge lies between 0 and size.y; size.y is expected
			// negative, matching the downward spacing.
			item.Show(position <= 0 && position > this.size.y);
			position = position + this.spacing;
		}
	}
	
	public virtual void SelectListItem(FileListItem selectedListItem)
	{
		// Only the chosen item stays highlighted; passing null clears every highlight.
		foreach (FileListItem item in this.listItems)
		if (item == selectedListItem)
			item.Select(true);
		else
			item.Select(false);
		
		this.selectedItem = selectedListItem;
	}
	
	public virtual void OnDrawGizmos()
	{
		Gizmos.matrix = this.transform.localToWorldMatrix;
		Gizmos.DrawWireCube(this.size/2, this.size);
	}
	
	public virtual void Clear()
	{
		foreach (FileListItem item in this.listItems)
			Destroy(item.gameObject);
		
		this.listItems.Clear();
	}
	
	public FileListItem SelectedItem
	{
		get { return this.selectedItem;	}
	}
}
