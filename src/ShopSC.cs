/*
 * Runs the weapon shop screen. The list of owned weapons, the equipped index and the coins are
 * loaded from PlayerPrefs at start and saved on back, pause and quit. Next and Previous move
 * DesiredPos between LockingPlaces, and CurID is that place's index, used for the price, the text
 * lists and AllWeapons. Each frame the content slides toward DesiredPos, and the buy button label
 * shows whether the current weapon is owned, equipped or for sale.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ShopSC : MonoBehaviour
{
    public List<string> AllWeapons;
    public List<string> OwnedWeapons;
    public int CurID;
    public int Equipped;
    public int Koliket;
    float Timer;
    float Maxtimer;

    public List<Text> CantAffordTexts;
    public Text BuyButtonText;

    public RectTransform Content;
    public ScrollRect ScrollView;
    public GameObject InfoWindow;
    public List<Vector3> LockingPlaces;
    public List<string> TitleS;
    public List<string> SuomiTitles;
    public List<string> DescS;
    public List<string> SuomiDescs;
    public List<string> DamageS;
    public List<string> SuomiDamages;
    public List<string> ReloadS;
    public List<string> SuomiReloads;

    public List<int> Prices;
    public List<Text> KolikkeTexts;

    public Vector3 DesiredPos;
    public float LockingSpeed;

    bool Info;

    // Start is called before the first frame update
    void Start()
    {
        Maxtimer = 1;
        // NewTimePlaying3 is cleared when the shop opens and set back to 1 when the app pauses.
        PlayerPrefs.SetInt("NewTimePlaying3", 0);
        // The view starts at the first place, which matches CurID's default of 0.
        DesiredPos = LockingPlaces[0];
        Load();
    }
    private void OnApplicationQuit()
    {
        Save();
    }
    private void OnApplicationPause(bool pause)
    {
        PlayerPrefs.SetInt("NewTimePlaying", 1);
        PlayerPrefs.SetInt("NewTimePlaying2", 1);
        PlayerPrefs.SetInt("NewTimePlaying3", 1);
        Save();
    }
    public void Back()
    {
        Save();
        SceneManager.LoadScene("Menu");
    }
    public void Load()
    {
        Equipped = PlayerPrefs.GetInt("EquippedOne", 0);
        Koliket = PlayerPrefs.GetInt("Coins", 0);
        // Owned weapon names are stored under the keys "0", "1" and so on, with the count under
        // AmountOfWeapons; Save writes the same layout.
        int _Amount = PlayerPrefs.GetInt("AmountOfWeapons", 0);
        if(_Amount>0)
        {
            for(int _i =0;_i<_Amount;_i++)
            {
                // Entries are appended to whatever OwnedWeapons already holds.
                OwnedWeapons.Add(PlayerPrefs.GetString(_i+ ""));
            }
        }
        else
        {
            // With no saved count, the starting owned weapons are AllWeapons[0] and AllWeapons[5].
            OwnedWeapons.Add(AllWeapons[0]);
            OwnedWeapons.Add(AllWeapons[5]);
        }
    }
    public void Save()
    {
        PlayerPrefs.SetInt("EquippedOne", Equipped);
        PlayerPrefs.SetInt("Coins", Koliket);
        PlayerPrefs.SetInt("AmountOfWeapons", OwnedWeapons.Count);
        for(int _i=0;_i<OwnedWeapons.Count;_i++)
        {
            PlayerPrefs.SetString(_i + "", OwnedWeapons[_i]);
        }
        PlayerPrefs.Save();
    }
    public void ClickBuy()
    {
        // An owned weapon is equipped instead of bought; an already equipped one does nothing.
        if(OwnedWeapons.Contains(AllWeapons[CurID]))
        {
            if (CurID == Equipped)
                return;
            else
            {
                // Only the index changes here; it is saved to EquippedOne the next time Save runs.
                Equipped = CurID;
                if (PlayerPrefs.GetInt("Language", 0) == 1)
                    BuyButtonText.text = "Valittu";
                if (PlayerPrefs.GetInt("Language", 0) == 0)
                BuyButtonText.text = "Equipped";
                    BuyButtonText.text = "Equipped";
            }
        }
        else
        {
            Buy(CurID);
        }
    }
    public void Buy(int id)
    {
        // Koliket is lowered only in memory here; coins reach PlayerPrefs when Save runs.
        if(Koliket>=Prices[id])
        {
            Koliket -= Prices[id];
            OwnedWeapons.Add(AllWeapons[id]);
        }
        else
        {
            // If the player cannot pay, the "can't afford" texts are shown, and Update hides them
            // once Timer has counted down from Maxtimer (1 second).
            for(int _i=0;_i<CantAffordTexts.Count;_i++)
            {
                CantAffordTexts[_i].gameObject.SetActive(true);
            }
            Timer = Maxtimer;
        }
    }
    public void ClickInfo()
    {
        // Info toggles, so the same button both opens and closes the window; the texts are
        // refreshed from CurID either way.
        Info = !Info;
        if(PlayerPrefs.GetInt("Language",0)==1)
        {
            InfoWindow.transform.Find("Title").GetComponent<Text>().text = SuomiTitles[CurID];
            InfoWindow.transform.Find("Desc").GetComponent<Text>().text = SuomiDescs[CurID];
            InfoWindow.transform.Find("Damage").GetComponent<Text>().text = SuomiDamages[CurID];
            InfoWindow.transform.Find("Reload").GetComponent<Text>().text = SuomiReloads[CurID];
        }
        else
        {
            InfoWindow.transform.Find("Title").GetComponent<Text>().text = TitleS[CurID];
            InfoWindow.transform.Find("Desc").GetComponent<Text>().text = DescS[CurID];
            InfoWindow.transform.Find("Damage").GetComponent<Text>().text = DamageS[CurID];
            InfoWindow.transform.Find("Reload").GetComponent<Text>().text = ReloadS[CurID];
        }
        InfoWindow.SetActive(Info);
    }
    public void Next()
    {
        // The current index is found by comparing DesiredPos with the stored places, so DesiredPos
        // must always be one of the LockingPlaces entries.
        DesiredPos = LockingPlaces[LockingPlaces.IndexOf(DesiredPos) + 1];
        CurID = LockingPlaces.IndexOf(DesiredPos);
        // Until SuperOpen is 1, indexes above 4 cannot be reached: from index 4, Next moves to 5,
        // and Previous immediately steps back to 4.
        if (CurID > 4&&PlayerPrefs.GetInt("SuperOpen",0)==0)
        {
            Previous();
        }
    }
    public void Previous()
    {
        DesiredPos = LockingPlaces[LockingPlaces.IndexOf(DesiredPos) - 1];
        CurID = LockingPlaces.IndexOf(DesiredPos);
    }
    // Update is called once per frame
    void Update()
    {
        // The content moves a share of LockingSpeed times deltaTime toward DesiredPos each frame,
        // which eases it into place instead of snapping.
        Content.localPosition = Vector3.Lerp(Content.localPosition, DesiredPos, LockingSpeed * Time.deltaTime);
        for (int _i = 0; _i < KolikkeTexts.Count; _i++)
        {
            KolikkeTexts[_i].text = Koliket.ToString();
        }
        if (OwnedWeapons.Contains(AllWeapons[CurID]))
        {
            if (CurID == Equipped)
            {
                
                if (PlayerPrefs.GetInt("Language", 0) == 1)
                    BuyButtonText.text = "Valittu";
                if (PlayerPrefs.GetInt("Language", 0) == 0)
                    BuyButtonText.text = "Equipped";
            }
            else
            {
                if (PlayerPrefs.GetInt("Language", 0) == 1)
                    BuyButtonText.text = "Valitse";
                if (PlayerPrefs.GetInt("Language", 0) == 0)
                    BuyButtonText.text = "Equip";
            }
        }
        else
        {
            BuyButtonText.text = "Buy";
            if (PlayerPrefs.GetInt("Language", 0) == 1)
                BuyButtonText.text = "Osta";
            if (PlayerPrefs.GetInt("Language", 0) == 0)
                BuyButtonText.text= "Buy";
        }
        // Timer stays at or below 0 after counting down, so the texts are set inactive again every
        // frame until the next failed purchase.
        if (Timer <= 0)
        {
            for (int _i = 0; _i < CantAffordTexts.Count; _i++)
            {
                CantAffordTexts[_i].gameObject.SetActive(false);
            }
        }
        else
        {
            Timer -= Time.deltaTime;
        }
    }
}
