/*
 * Close-up view of one sticker. It sets how many stars are visible and whether the image shows
 * gold, and raises events for back and play; play reports the pack name given to SetData.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StickerCloseupView : AbstractView
{	

    public Text titleText;
    public Image silhouwhatImage;
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;
    public Button playCategoryButton;

    public event ButtonAction OnBackButtonPressed;
    public event ButtonAction OnPlayCategoryButtonPressed;

    protected List<GameObject> _stars;
    protected string _currentPackName;

    public void PressBackButton()
    {
        if (OnBackButtonPressed != null) OnBackButtonPressed("back");
    }

    public void PressPlayCategoryButton()
    {
        if (OnPlayCategoryButtonPressed != null) OnPlayCategoryButtonPressed(_currentPackName);
    }

    public void SetData(string currentPackName)
    {
        _currentPackName = currentPackName;
    }

    public void SetStars(int numStars)
    {
        // Rebuilt on every call. Star i shows when i < numStars, so 2 shows the first two stars
        // and anything above 3 shows all three.
        _stars = new List<GameObject>{star1, star2, star3};

        for (int i = 0; i < _stars.Count; i ++)
        {
            if (i < numStars)
            {
                _stars[i].GetComponent<Image>().enabled = true;
            }
            else
            {
                _stars[i].GetComponent<Image>().enabled = false;
            }
        }
    }

    public void SetGold(int numStars)
    {
        // Only exactly three stars sets gold, matching the sticker book grid.
        if (numStars == 3)
        {
            silhouwhatImage.material.SetFloat("_GoldAmount", 1.0f);
        }
        else
        {
            silhouwhatImage.material.SetFloat("_GoldAmount", 0.0f);
        }
    }
}
