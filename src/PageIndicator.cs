/*
 * Highlights one of three page dots. SetPage colors the chosen dot white and the other two gray,
 * and does nothing for any index outside 0 to 2.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PageIndicator : MonoBehaviour
{
	public Image dot1;
	public Image dot2;
	public Image dot3;

	public void SetPage(int index)
	{
		if (index > 2 || index < 0)
		{
			return;
		}

		List<Image> dots = new List<Image>{dot1, dot2, dot3};

		for (int i = 0; i < dots.Count; i ++)
		{
			if (i == index)
			{
				dots[i].color = Color.white;
			}
			else
			{
				dots[i].color = Color.gray;
			}
		}
	}
}
