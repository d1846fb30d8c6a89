/*
 * Shop screen view that shows up to four purchasable products and a rewarded-ad button with a
 * countdown. InitView must run before RefreshProductInfo whenever products are set, because it
 * builds the text, price and button lists that the refresh iterates. SetProducts and
 * SetStarterOfferTimeRemaining supply the data the refresh reads. Setting SecondsUntilNextAd
 * starts a countdown that Update redraws once per whole second of unscaled time; when it reaches
 * zero, the button falls back to whatever AdIsAvailable says. Button presses are forwarded through
 * ButtonPressed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class ShopView : AbstractView
{
	[Header("IAP 1")]
	public Text iap1Text;
	public Text iap1Price;
	public Button iap1Button;

	[Header("IAP 2")]
	public Text iap2Text;
	public Text iap2Price;
	public Button iap2Button;

	[Header("IAP 3")]
	public Text iap3Text;
	public Text iap3Price;
	public Button iap3Button;

	[Header("IAP 4")]
	public Text iap4Text;
	public Text iap4Price;
	public Button iap4Button;

	[Header("REWARDED AD")]
	public Text rewardedAdText;
	public Button rewardedAdButton;

	protected ProdInfo[] _products;
	protected List<Text> _iapTexts;
	protected List<Text> _iapPrices;
	protected List<Button> _iapButtons;

	private string _shopContext;
	private bool _availableAd;
	/// <summary>
	/// Unscaled time, in whole seconds, at which the ad countdown ends.
	/// </summary>
	private int _timerStopPoint;
	/// <summary>
	/// Last whole second the countdown text was drawn for, so Update redraws at most once per
	/// second.
	/// </summary>
	private int _timeComparator;
	private bool _timerActive;
	public GameObject MostPopularTag;
	public GameObject StarterOfferTag;
	private bool _starterOfferActive;
	/// <summary>
	/// Stays -1 until a non-negative day count is given.
	/// </summary>
	private int _starterOfferDaysRemaining = -1;
	private Color _disabledColor;

	public event ButtonAction ButtonPressed;

	public string ShopAnalyticsContext
	{
		get { return _shopContext; }
		set 
		{
			_shopContext = value;
		}
	}

	public int SecondsUntilNextAd
	{
		// Goes negative once the stop point has passed. For example, a stop point of 130 at time
		// 100.7 gives 130 - 100 = 30.
		get { return _timerStopPoint - (int)Time.unscaledTime; }
		set { StartRWTimer(value); }
	}

	public bool AdIsAvailable
	{
        get { return _availableAd; }
		set 
		{
			_availableAd = value;
			// Has no visible effect while the countdown runs; the stored value is applied when the
			// countdown stops.
			OnAdAvailabilityChanged();
		}
	}

	void Start()
	{
		RefreshProductInfo();
	}

	void Update()
	{
		if (_timerActive && (int)Time.unscaledTime != _timeComparator)
		{
			_timeComparator = (int)Time.unscaledTime;
			RefreshRWBtnTimerText();
		}
	}

	public void InitView()
	{
		_iapTexts = new List<Text> {iap1Text, iap2Text, iap3Text, iap4Text};
		_iapPrices = new List<Text> {iap1Price, iap2Price, iap3Price, iap4Price};
		_iapButtons = new List<Button> {iap1Button, iap2Button, iap3Button, iap4Button};

		_disabledColor = new Color();
		ColorUtility.TryParseHtmlString("#707070", out _disabledColor);
		_shopContext = "notSetYet";

		// The ad button starts disabled until AdIsAvailable or the countdown changes it.
		rewardedAdButton.interactable = false;
		rewardedAdText.text = "Not Available";
	}

	public void SetProducts(ProdInfo[] products)
	{
		_products = products;
	}

    public void SetStarterOfferTimeRemaining(int daysLeft)
    {
        // Negative values are ignored and leave the offer state unchanged; once the offer is
        // active, nothing here clears it.
        if (daysLeft >= 0)
        {
            _starterOfferActive = true;
			_starterOfferDaysRemaining = daysLeft;
        }
    }

	public void RefreshProductInfo()
	{
        // The tags are set even when no products have been supplied.
        StarterOfferTag.SetActive(_starterOfferActive);
        MostPopularTag.SetActive(!_starterOfferActive);

		if (_products != null)
		{
			// Loops over the four slots rather than the product array. With two products, slots 0
			// and 1 are filled and slots 2 and 3 show No Product; products beyond the fourth are
			// not shown.
			for (int i = 0; i < _iapTexts.Count; i ++)
			{
				if (_products.Length > i)
				{
					ProdInfo product = _products[i];
					_iapTexts[i].text = product.localTitle;
					_iapPrices[i].text = product.localPriceString;

					_iapButtons[i].interactable = true;
					// Each button needs a PointerClick component, whose flag is kept in step with
					// the Button's.
					_iapButtons[i].GetComponent<PointerClick>().interactable = true;

					_iapTexts[i].color = Color.white;
					_iapPrices[i].color = Color.white;
					_iapButtons[i].image.color = Color.white;

                    // Only the second slot updates the offer label. For example, 5 days left gives
                    // "5 Days\nLeft!". This needs a Text on the tag's first child.
                    if (_starterOfferActive && i == 1)
                    {
						StarterOfferTag.transform.GetChild(0).gameObject.GetComponent<Text>().text = (_starterOfferDaysRemaining).ToString() + " Days\nLeft!";
                        StarterOfferTag.SetActive(_starterOfferActive);
                        MostPopularTag.SetActive(!_starterOfferActive);
                    }
				}
				else
				{
					_iapTexts[i].text = "No Product";
					_iapPrices[i].text = string.Empty;

					_iapButtons[i].interactable = false;
					_iapButtons[i].GetComponent<PointerClick>().interactable = false;

					_iapTexts[i].color = _disabledColor;
					_iapPrices[i].color = _disabledColor;
					_iapButtons[i].image.color = _disabledColor;
				}
			}
		}
	}

	private void StartRWTimer(int seconds)
	{
		// A countdown of 90 started at unscaled time 12.6 ends at 12 + 90 = 102.
		_timerStopPoint = seconds + (int)Time.unscaledTime;
		_timerActive = true;
		rewardedAdButton.interactable = false;
		rewardedAdButton.GetComponent<PointerClick>().interactable = false;
		rewardedAdButton.image.color = _disabledColor;
	}
	
	private void StopRWTimer()
	{
		_timerActive = false;
		OnAdAvailabilityChanged();
	}

	private void OnAdAvailabilityChanged()
	{
		// While the countdown runs, the timer owns the button's text and state.
		if (_timerActive == false)
		{
			if (AdIsAvailable)
			{
				rewardedAdText.text = "Get Free Hints!";
				rewardedAdButton.interactable = true;
				rewardedAdButton.GetComponent<PointerClick>().interactable = true;
				rewardedAdButton.image.color = Color.white;
			}
			else
			{
				rewardedAdText.text = "No Ad Available";
				rewardedAdButton.interactable = false;
				rewardedAdButton.GetComponent<PointerClick>().interactable = false;
				rewardedAdButton.image.color = _disabledColor;
			}
		}
	}

	private void RefreshRWBtnTimerText()
	{
		if (SecondsUntilNextAd > 0)
		{
			// TimeSpan prints hours:minutes:seconds, so 75 seconds shows as 00:01:15.
			rewardedAdText.text = "Reward Available in\n" + TimeSpan.FromSeconds(SecondsUntilNextAd).ToString();
		}
		else
		{
			// At zero or below, the countdown stops and the button reflects AdIsAvailable again.
			StopRWTimer();
		}
	}

	public void PressedButton(string buttonId)
	{
		if (ButtonPressed != null) ButtonPressed(buttonId);
	}
}
