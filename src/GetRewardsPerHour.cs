/*
 * Shows the hourly gift passed to SetUI as balls, candy, and either boots or lures. The window
 * closes when the button is pressed, or at once if no gift was given.
 */
using UnityEngine.Events;
using UnityEngine.UI;
using IxsaLin;


public class GetRewardsPerHour : BaseUI
{
    public Button GetBtn;
    public Text CandyLabel;
    public Text BallsLabel;
    public Text BootOrLureLabel;
    public Image LureImg;

    GiftPerHour gift;

	/// <summary>
	/// Lure gifts show the lure count and swap the icon sprite, while other gifts show boots.
	/// </summary>
	void Start()
    {
        if (gift == null)
        {
            Singleton<UIManager>.Instance.CloseUI(GetUIType());
            return;
        }

        int balls = gift.balls;
        int candy = gift.candy;
        int bootOrLure = gift.boots;

        if (gift.isLure)
        {
            LureImg.sprite = Singleton<UIManager>.Instance.LoadUISprite("77");
            bootOrLure = gift.lures;
        }

        this.BallsLabel.text = "+"+balls;
        this.CandyLabel.text = "+"+candy;
        this.BootOrLureLabel.text = "+"+bootOrLure;

        GetBtn.onClick.AddListener(() =>
        {
            Singleton<UIManager>.Instance.CloseUI(GetUIType());
        });
    }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.GiftUI;
    }

    /// <summary>
    /// Needs exactly one parameter. A wrong count, or a parameter that is not a GiftPerHour, leaves
    /// gift null, so Start closes the window.
    /// </summary>
    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
        if (uiParams.Length != 1)
        {
            UnityEngine.Debug.Log("Error!!!");
            return;
        }

        gift = uiParams[0] as GiftPerHour;
    }
}
