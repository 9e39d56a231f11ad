/*
 * Labels a node with a letter code and shows it on a tooltip that faces the slide. The left or
 * right tooltip is chosen by the side of its parent's origin, and Update fades between them when
 * that side changes, with swapTime as a cooldown. SetLabel sets _node and builds the code from a
 * weighted walk of the node tree written in base 26.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class FloaterTooltip : MonoBehaviour
{
	public Tooltip leftTooltip;
	public Tooltip rightTooltip;
	public Slide slide;
	public float fadeTime = 0.0f;
	public float swapTime = 0.0f;

	private float _swapTime;
	private float _lastSign;
	private Tooltip _currentTooltip;
	private Node _node;
	private bool _lastAllow;
	private string hashkey = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
	
	public virtual void Update()
	{
		bool allow = false;
		if (this.slide)
		{
			this.transform.rotation = Quaternion.LookRotation(slide.normal, slide.transform.up);
			float sign = Mathf.Sign(this.transform.parent.localPosition.x);
			
			allow = !(this._node && this._node.isCursor);
			if (allow) // Don't display tooltips for cursors
			{
				// A swap fires when display has just become allowed, or when the side has flipped
				// after the cooldown ran out. _swapTime keeps counting down below zero until then.
				if (allow != _lastAllow || (_swapTime < 0 && sign != _lastSign))
				{
					// fade to new tooltip & out to old
					if (sign > 0)
						this.StartCoroutine(this.FadeToTooltip(this.rightTooltip, this.leftTooltip, this.fadeTime));
					else
						this.StartCoroutine(this.FadeToTooltip(this.leftTooltip, this.rightTooltip, this.fadeTime));
					
					this._swapTime = this.swapTime;
					this._lastSign = sign;
				}
			}
			else if (this._currentTooltip)
				iTween.FadeTo(this._currentTooltip.gameObject, 0, this.fadeTime/2);
		}

		this._lastAllow = allow;
		this._swapTime -= Time.deltaTime;
	}
	
	/// <summary>
	/// There is no yield, so the fades start and _currentTooltip is set at the call itself;
	/// StartCoroutine then receives an empty enumerator.
	/// </summary>
	public virtual System.Collections.IEnumerator FadeToTooltip(Tooltip tooltip, Tooltip oldTooltip, float time)
	{
		iTween.FadeTo(tooltip.gameObject,  1, time);
		iTween.FadeTo(oldTooltip.gameObject, 0, time);
		this._currentTooltip = tooltip;
		
		
		return new object[]{}.GetEnumerator();
	}
	
	public virtual void DestroyTooltip()
	{
		Destroy(this.gameObject);
	}
	
	public virtual void SetLabel(Node node)
	{
		this._node = node;
		int number = this.GetHashNumber(node, 0, NodeOrientation.NONE);
		string hashString = this.GetHashString(number);
		leftTooltip.title.text = rightTooltip.title.text = "SEGMENT " + hashString;
		leftTooltip.splices.text = rightTooltip.splices.text = string.Empty;
		
	}
	
	/// <summary>
	/// Node types weigh 1, 2, 4 and 8. The weight is multiplied by 1 for the root, 3 for a left
	/// child, and 5 for a right child with a neighbour (else 3), and the results are summed in a
	/// pre-order walk. A NORMAL root with one SPLIT left child gives 1 + 3·2 = 7.
	/// </summary>
	public virtual int GetHashNumber(Node node, int runningTotal, NodeOrientation orientation)
	{
		int value = 0;
		switch (node.nodeType)
		{
			case NodeType.NORMAL: value = 1; break;
			case NodeType.SPLIT: value = 2; break;
			case NodeType.GROW: value = 4; break;
			case NodeType.KILL: value = 8; break;
		}
		
		switch (orientation)
		{
			case NodeOrientation.NONE: runningTotal += value; break;
			case NodeOrientation.LEFT: runningTotal += 3 * value; break;
			case NodeOrientation.RIGHT: if (node.neighbor != null) { runningTotal += 5 * value; } else { runningTotal += 3 * value; } break;
		}
		
		if (node.leftNode)
			runningTotal = this.GetHashNumber(node.leftNode, runningTotal, NodeOrientation.LEFT);
		
		if (node.rightNode)
			runningTotal = this.GetHashNumber(node.rightNode, runningTotal, NodeOrientation.RIGHT);
		
		return runningTotal;
	}
	
	/// <summary>
	/// Writes the number in base 26 with A as zero, most significant letter first: 7 gives H, 0
	/// gives A, and 27 gives BB.
	/// </summary>
	public virtual string GetHashString(int number)
	{
		string result = string.Empty;
		while (true)
		{
			result = this.hashkey[number % this.hashkey.Length] + result;
			number /= this.hashkey.Length;
			if (number <= 0)
				break;
		}
		
		return result;
	}
}
