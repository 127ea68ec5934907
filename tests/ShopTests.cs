/*
 * Exercises the shop's browse, buy, equip and info flow, and the secret-weapon unlock, by building
 * ShopSC or ScoreSC inside a loaded Shop scene and stepping frames. BuildShop wires six weapons
 * with prices, one carousel stop per item 400 units apart, English and Finnish text lists and
 * hidden UI. The component's own setup runs on the next Step, so each test steps before asserting.
 * Coins, language, owned weapons and SuperOpen live in PlayerPrefs, and one test shows they
 * outlast Host.Reset.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>J8: the shop (ShopSC); J9: the secret weapon unlock (ScoreSC.clickOnSuperbutton).</summary>
public class ShopTests : EngineTest
{
    /// <summary>
    /// Order matters because CurID, Prices, LockingPlaces and every text list share this index.
    /// </summary>
    static readonly string[] Guns = { "Gun", "Laser", "Triple", "Rapid", "Frag", "Super" };
    ShopSC shop;

    /// <summary>
    /// Six placeholder strings such as Title0 to Title5, so the shown text reveals which index was
    /// used.
    /// </summary>
    static List<string> L(string p) => Enumerable.Range(0, 6).Select(i => p + i).ToList();
    /// <summary>
    /// Creates a Text object, optionally parented; the info window's text is later found by child
    /// name, as Find("Title") does.
    /// </summary>
    static Text T(string name, Transform parent = null)
    {
        var t = new GameObject(name, typeof(Text)).GetComponent<Text>();
        t.transform.parent = parent;
        return t;
    }

    void BuildShop()
    {
        SceneManager.LoadScene("Shop");
        Host.Step();
        shop = new GameObject("Shop", typeof(ShopSC)).GetComponent<ShopSC>();
        shop.AllWeapons = Guns.ToList();
        shop.OwnedWeapons = new List<string>();
        // Gun and Super cost nothing, Laser 100, and each following one 100 more.
        shop.Prices = new List<int> { 0, 100, 200, 300, 400, 0 };
        // Each stop lies 400 further left, and Content is moved toward LockingPlaces[CurID] at
        // LockingSpeed.
        shop.LockingPlaces = Enumerable.Range(0, 6).Select(i => new Vector3(-400 * i, 0, 0)).ToList();
        shop.LockingSpeed = 10;
        shop.Content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
        (shop.TitleS, shop.DescS, shop.DamageS, shop.ReloadS) = (L("Title"), L("Desc"), L("Damage"), L("Reload"));
        (shop.SuomiTitles, shop.SuomiDescs, shop.SuomiDamages, shop.SuomiReloads) = (L("Otsikko"), L("Kuvaus"), L("Vahinko"), L("Lataus"));
        shop.InfoWindow = new GameObject("Info");
        foreach (string n in new[] { "Title", "Desc", "Damage", "Reload" }) T(n, shop.InfoWindow.transform);
        shop.InfoWindow.SetActive(false);
        shop.CantAffordTexts = new List<Text> { T("CantAfford"), T("CantAfford2") };
        // Start hidden so a test can watch them switch on and back off.
        shop.CantAffordTexts.ForEach(t => t.gameObject.SetActive(false));
        shop.BuyButtonText = T("BuyText");
        shop.KolikkeTexts = new List<Text> { T("Coins") };
    }

    [Fact]
    public void FirstVisitBuyEquipInfoAndBackToMenu()
    {
        PlayerPrefs.SetInt("Coins", 500);
        BuildShop();
        Host.Step();
        // On a first visit with no saved weapons the shop owns Gun and Super, and Gun at index 0
        // is equipped.
        Assert.Equal(new[] { "Gun", "Super" }, shop.OwnedWeapons);
        Assert.Equal("500", shop.KolikkeTexts[0].text);
        Assert.Equal("Equipped", shop.BuyButtonText.text);
        shop.Next();
        Host.Run(120);
        Assert.Equal(1, shop.CurID);
        // Two seconds at LockingSpeed 10 bring Content within 0.01 of the second stop.
        Assert.True(Vector3.Distance(shop.Content.localPosition, shop.LockingPlaces[1]) < 0.01f);
        Assert.Equal("Buy", shop.BuyButtonText.text);
        shop.ClickBuy();
        Host.Step();
        // Laser's price of 100 comes off 500.
        Assert.Equal("400", shop.KolikkeTexts[0].text);
        Assert.Contains("Laser", shop.OwnedWeapons);
        Assert.Equal("Equip", shop.BuyButtonText.text);
        // A second click on an owned item equips it instead of buying it.
        shop.ClickBuy();
        Host.Step();
        Assert.Equal(1, shop.Equipped);
        Assert.Equal("Equipped", shop.BuyButtonText.text);
        shop.ClickInfo();
        Assert.True(shop.InfoWindow.activeSelf);
        // The info window fills from index 1, the current item.
        Assert.Equal("Title1", shop.InfoWindow.transform.Find("Title").GetComponent<Text>().text);
        shop.ClickInfo();
        Assert.False(shop.InfoWindow.activeSelf);
        shop.Back();
        Host.Step();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BuyingWithTooFewCoinsShowsTheCantAffordTextsForASecond()
    {
        PlayerPrefs.SetInt("Language", 1);
        PlayerPrefs.SetInt("Coins", 50);
        BuildShop();
        Host.Step();
        shop.Next();
        Host.Step();
        // Language 1 switches the labels to Finnish, and Osta appears in the Buy state.
        Assert.Equal("Osta", shop.BuyButtonText.text);
        shop.ClickBuy();
        // 50 is below Laser's 100, so the purchase is refused, the coins and owned list stay
        // unchanged and the warnings show.
        Host.Run(50);
        Assert.Equal(50, shop.Koliket);
        Assert.DoesNotContain("Laser", shop.OwnedWeapons);
        Assert.All(shop.CantAffordTexts, t => Assert.True(t.gameObject.activeSelf));
        // Hidden again by frame 65, about one second after the click.
        Host.Run(15);
        Assert.All(shop.CantAffordTexts, t => Assert.False(t.gameObject.activeSelf));
        shop.Previous();
        Host.Step();
        Assert.Equal("Valittu", shop.BuyButtonText.text);
    }

    [Fact]
    public void ItemsPastFourStayLockedUntilSuperOpen()
    {
        BuildShop();
        Host.Step();
        // Without SuperOpen the fifth Next stays on 4, and CurID changes at once with no Step
        // needed.
        for (int i = 0; i < 5; i++) shop.Next();
        Assert.Equal(4, shop.CurID);
        PlayerPrefs.SetInt("SuperOpen", 1);
        shop.Next();
        Host.Step();
        Assert.Equal(5, shop.CurID);
        // Super is already owned from the first visit, so it offers Equip.
        Assert.Equal("Equip", shop.BuyButtonText.text);
    }

    [Fact]
    public void OwnedWeaponsAndCoinsSurviveARestart()
    {
        PlayerPrefs.SetInt("Coins", 300);
        BuildShop();
        Host.Step();
        shop.Next();
        shop.ClickBuy();
        shop.ClickBuy();
        // Back and a Step come before Host.Reset, and the assertions below show the purchase
        // outlasting the restart.
        shop.Back();
        Host.Step();
        Host.Reset();
        PlayerPrefs.SetInt("Language", 1);
        BuildShop();
        Host.Step();
        // Laser follows the two first-visit weapons, 300 - 100 leaves 200, and with Laser
        // equipped, Gun at CurID 0 shows the Finnish equip label.
        Assert.Equal(new[] { "Gun", "Super", "Laser" }, shop.OwnedWeapons);
        Assert.Equal(200, shop.Koliket);
        Assert.Equal(1, shop.Equipped);
        Assert.Equal("Valitse", shop.BuyButtonText.text);
    }

    [Fact]
    public void SuperButtonUnlocksOnceAfterEnoughClicksAndShowsTheSecretTextForItsTime()
    {
        SceneManager.LoadScene("Shop");
        Host.Step();
        // ScoreSC sits on a camera tagged MainCamera, here with Shop set, five clicks required and
        // the secret text timed to 2.
        var score = new GameObject("Main Camera", typeof(Camera), typeof(ScoreSC)) { tag = "MainCamera" }.GetComponent<ScoreSC>();
        (score.Shop, score.ClickstoGetSuper, score.SecretTextTimer) = (true, 5, 2);
        var secret = new GameObject("SecretText", typeof(Text));
        // SecretText starts at scale zero because the unlock shows it by scale alone.
        secret.transform.localScale = Vector3.zero;
        Host.Step();
        // Four clicks stay one short of ClickstoGetSuper.
        for (int i = 0; i < 4; i++) score.clickOnSuperbutton();
        Assert.Equal(0, PlayerPrefs.GetInt("SuperOpen"));
        Assert.True(secret.transform.localScale == Vector3.zero);
        score.clickOnSuperbutton();
        Assert.Equal(1, PlayerPrefs.GetInt("SuperOpen"));
        Assert.True(secret.transform.localScale == Vector3.one);
        // At 60 frames a second, the 2-second timer ends between frame 110 and frame 125.
        Host.Run(110);
        Assert.True(secret.transform.localScale == Vector3.one);
        Host.Run(15);
        Assert.True(secret.transform.localScale == Vector3.zero);
        // Once unlocked, further clicks do not show the text again.
        score.clickOnSuperbutton();
        Assert.True(secret.transform.localScale == Vector3.zero);
    }
}
