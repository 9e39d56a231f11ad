/*
 * Click payload: arrows send true with direction, frames send false with frame number.
 */
using System;
[Serializable]
public class ScrubberButtonHitInfo
{
	public bool isAdditive;

	public int value;

	public ScrubberButtonHitInfo(bool isAdd, int val)
	{
		isAdditive = isAdd;
		value = val;
	}
}
