/*
 * Paged sticker book screen in which each page is one pack. A page's sprites, pack data, pack name
 * and progress sit at the same index in four parallel lists. Call SetLevelData with level JSON and
 * progress, and InitScreen with the placeholder sprite, before the sprite overload, which resets
 * to the first page and draws it. Drawing shows each sticker's sprite, stars and gold when its
 * completion is above zero, or the placeholder otherwise, then staggers the stickers' entry
 * animation. Page turns wrap at both ends, and play and back presses are forwarded as events.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Spine.Unity;

public class StickerBookScreenView : AbstractView
{
    //Component refs
    public GameObject StickerGrid;
    public PageIndicator pageIndicator;
    public Text categoryTitle;
    public List<StickerItemView> stickerItems;
    
    protected LevelJSON _currentLevelData;
    public LevelJSON LevelData { get { return _currentLevelData; } }
    protected List<PackCompletionJSON> _currentPackProgresses;

    public event ButtonAction OnPlayCategoryButtonPressed;
    public event ButtonAction OnBackButtonPressed;

    protected int _currentIndex;
    protected Sprite _unknownSprite;

    protected List<List<Sprite>> _levelSprites;
    protected List<Pack> _levelPackData;

    void Awake()
    {
        for (int i = 0; i < stickerItems.Count; i ++)
        {
            // Gives each sticker image its own material copy, so setting _GoldAmount on one
            // sticker leaves the others unchanged.
            stickerItems[i].spriteImage.material = new Material(stickerItems[i].spriteImage.material);
        }
    }

    public string GetCurrentPagePack()
    {
        // Pack name of the page currently shown; packs must be ordered like the sprite pages.
        return _currentLevelData.packs[_currentIndex];
    }

    public void SetLevelData(LevelJSON levelData, List<PackCompletionJSON> packProgresses)
    {
        _currentLevelData = levelData;
        _currentPackProgresses = packProgresses;
    }

    public void InitScreen(Sprite unknownSprite)
    {
        _unknownSprite = unknownSprite;
    }

    public void SetLevelData(List<List<Sprite>> levelSprites, List<Pack> levelPackData)
    {
        _levelPackData = levelPackData;
        _levelSprites = levelSprites;

        // New data always restarts on the first page.
        _currentIndex = 0;
        DrawSprites();
    }

    public void PageForwards()
    {
        _currentIndex ++;

        // With three pages, moving forward from index 2 wraps to 0.
        if (_currentIndex >= _levelSprites.Count)
        {
            _currentIndex = 0;
        }

        DrawSprites();
    }

    public void PageBackwards()
    {
        _currentIndex --;

        if (_currentIndex < 0)
        {
            // Moving backward from 0 wraps to the last page, for example 2 of 3.
            _currentIndex = _levelSprites.Count - 1;
        }

        DrawSprites();
    }

    public void PlayCategoryPressed()
    {
        if (OnPlayCategoryButtonPressed != null) OnPlayCategoryButtonPressed(_currentLevelData.packs[_currentIndex]);
    }

    public void BackButtonPressed()
    {
        if (OnBackButtonPressed != null) OnBackButtonPressed("back");
    }

    public void DrawSprites()
    {
        for (int i = 0; i < stickerItems.Count; i ++)
        {
            stickerItems[i].gameObject.SetActive(false);
            
            // Only slots that have a sprite on this page are shown; with seven sprites, the
            // remaining slots stay hidden.
            if (i <= _levelSprites[_currentIndex].Count - 1)
            {
                Sprite stickerSprite = _levelSprites[_currentIndex][i];

                // Completion comes from the progress records, matched by sprite name.
                int completion = GetCompletionBySpriteName(stickerSprite.name);

                stickerItems[i].gameObject.SetActive(true);
                if (completion > 0)
                {
                    // The id comes from the pack entry at the same slot index, so pack entries
                    // must be ordered like the sprites.
                    stickerItems[i].id = _levelPackData[_currentIndex].silhouwhats[i].answer;
                    stickerItems[i].spriteImage.sprite = stickerSprite;
                    stickerItems[i].SetStars(completion);

                    // Three stars turn on full gold; fewer leave it off.
                    if (completion == 3)
                    {
                        stickerItems[i].spriteImage.material.SetFloat("_GoldAmount", 1.0f);
                    }
                    else
                    {
                        stickerItems[i].spriteImage.material.SetFloat("_GoldAmount", 0.0f);
                    }
                }
                else
                {
                    // Locked stickers get "?" as their id and show the placeholder sprite.
                    stickerItems[i].id = "?";
                    stickerItems[i].spriteImage.sprite = _unknownSprite;
                    stickerItems[i].SetStars(0);
                     stickerItems[i].spriteImage.material.SetFloat("_GoldAmount", 0.0f);
                }
            }
            else
            {
                stickerItems[i].gameObject.SetActive(false);
            }
        }

        categoryTitle.text =  _currentLevelData.packs[_currentIndex];
        // PageIndicator ignores indices above 2, so a fourth page leaves the dots as they were.
        pageIndicator.SetPage(_currentIndex);

        // Stopping first keeps the previous page's stagger from running alongside the new one.
        StopAllCoroutines();
        StartCoroutine(StickerStaggerAnimation());
    }

    protected int GetCompletionBySpriteName(string name)
    {
        int completion = 0;
        // Progress list for the current page's pack.
        List<SilhouwhatProgressJSON> progresses = _currentPackProgresses[_currentIndex].silhouwhatProgress;

        for (int i = 0; i < progresses.Count; i ++)
        {
            // If several records share the name, the last match wins; no match gives 0.
            if (progresses[i].name == name)
            {
                completion = progresses[i].completion;
            }
        }

        return completion;
    }

    protected IEnumerator StickerStaggerAnimation()
    {
        // Animates 2 + 4 + 3 + 1 = 10 stickers in four groups, 0.05 seconds apart. stickerItems
        // must hold at least ten entries, or indexing fails.
        int[] groupings = new int[]{2, 4, 3, 1};
        int currentIndex = 0;

        for (int i = 0; i < groupings.Length; i ++)
        {
            for (int j = 0; j < groupings[i]; j ++)
            {
                stickerItems[currentIndex].PlayAnimation("in");
                currentIndex ++;
            }

            yield return new WaitForSeconds(0.05f);
        }
    }
}
