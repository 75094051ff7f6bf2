/*
 * Fills one exchange reward row from JSON: the token price, an optional remaining-count hint, and
 * content chosen by type, where 1 is a card, 2 a rune and 3 a coin amount. Cards and runes load a
 * texture and build a description from localized star, group and suffix strings; coins show a
 * sprite instead. Clicking the row passes it to the parent exchange screen, which can switch its
 * background through Cancel and Active and read GetID. Clicking the texture opens a detail view of
 * the card or rune.
 */
using LitJson;
using UnityEngine;
using UnityMultiLanguage;
using System;

public class TokenAwardPrefab : MonoBehaviour {

    public BoxCollider m_boxColliderBig;
    public StringIDLabel m_strlabelContent;
    public UISprite m_uiSpriteBackground;
    public StringIDLabel m_strlabelTitle; 
    public StringIDLabel m_strlabelHint;
    public UILabel m_labelTokens;
    public UISprite m_sprite;
    public UITexture m_Tex;
    public BoxCollider m_boxCollider;
    public float m_fStart;
    ExchangeAwardInterface m_ParentScript;
    /// <summary>
    /// JSON kept from Init for GetID and OnClickTex; null before Init.
    /// </summary>
    JsonData m_JsData;

    public void Init(ExchangeAwardInterface script, JsonData data)
    {
        m_ParentScript = script;
        m_JsData = data;
        m_labelTokens.text = data["token"].ToString();
        // && binds tighter than ||, so the hint shows when leftnum is an int other than -1, or is
        // any string; an int -1 hides it.
        if ((data["leftnum"].IsInt) && ((int)data["leftnum"]) != -1 || data["leftnum"].IsString)
        {
            m_strlabelHint.stringID = "arcade_left";
            // The label is formatted with the count, wrapped in red colour tags and prefixed with
            // the localized "today" text, then its stringID is cleared.
            m_strlabelHint.Format(data["leftnum"].ToString());
            m_strlabelHint.gameObject.SetActive(true);
            string str = "[ff0000]" + m_strlabelHint.text + "[-]";
            m_strlabelHint.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("arcade_today") + str;
            m_strlabelHint.stringID = string.Empty;
        }

        if (data["type"].ToString() == "1")
        {
            m_sprite.gameObject.SetActive(false);
            m_Tex.gameObject.SetActive(true);
            ResourceSystem.Load(Common.GetCardHeadPath(data["tid"].ToString()), (UnityEngine.Object texture) =>
            {
                m_Tex.mainTexture = texture as Texture;
            });

            CardInfo cardInfo = Singleton<CardDataBase>.Instance.GetCardForID(data["tid"].ToString());
            if (cardInfo != null)
            {
                m_strlabelTitle.text = cardInfo.CardName;
                string starStr = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("startLv_" + cardInfo.Star.ToString());
                string grop_str = string.Empty;
                // Race is stored as a string and parsed; a value outside the four cases leaves the
                // group text empty.
                switch (int.Parse(cardInfo.Race))
                {
                    case (int)e_Race.cRace_Human:
                        grop_str = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("kindom");
                        break;
                    case (int)e_Race.cRace_Elf:
                        grop_str = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("senlin");
                        break;
                    case (int)e_Race.cRace_Dwarf:
                        grop_str = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("manghuan");
                        break;
                    case (int)e_Race.cRace_Orc:
                        grop_str = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("hell");
                        break;
                }
                // Star text, group text and card suffix are joined with no separator.
                m_strlabelContent.text = starStr + grop_str + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_4");
            }
        }
        else if (data["type"].ToString() == "2")
        {
            m_sprite.gameObject.SetActive(false);
            m_Tex.gameObject.SetActive(true);
            ResourceSystem.Load(Common.GetRuneImgPath(data["tid"].ToString()), (UnityEngine.Object texture) =>
            {
                m_Tex.mainTexture = texture as Texture;
            });
            RuneInfo runeInfo = Singleton<RuneDataBase>.Instance.GetRuneForID(data["tid"].ToString());
            if (runeInfo != null)
            {
                m_strlabelTitle.text = runeInfo.RuneName;
                string starStr = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("startLv_" + runeInfo.Star.ToString());
                string grop_str = string.Empty;
                // Rune property is parsed the same way; a value outside the four elements leaves
                // the group text empty.
                switch (int.Parse(runeInfo.Property))
                {
                    case (int)RuneInfo.RuneProp.R_Thunder:
                        grop_str = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("g_grop");
                        break;
                    case (int)RuneInfo.RuneProp.R_Water:
                        grop_str = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("w_grop");
                        break;
                    case (int)RuneInfo.RuneProp.R_Wind:
                        grop_str = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("wi_grop");
                        break;
                    case (int)RuneInfo.RuneProp.R_Fire:
                        grop_str = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("f_grop");
                        break;
                }
                m_strlabelContent.text = starStr + grop_str + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_5");
            }
        }
        else if (data["type"].ToString() == "3")
        {
            m_sprite.gameObject.SetActive(true);
            m_Tex.gameObject.SetActive(false);
            m_sprite.spriteName = "coin.jpg";
            m_strlabelTitle.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_1");
            // Title and content use the same localized key, so the content reads as the amount
            // followed by that text.
            m_strlabelContent.text = data["num"].ToString() + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_1");
        }
    }

    void Update()
    {
        m_boxCollider.center = new Vector3(m_boxCollider.size.x / 2, 0, -1);
        // The big collider follows the background's scale, 40 units taller than its y scale.
        m_boxColliderBig.center = new Vector3(m_uiSpriteBackground.gameObject.transform.localScale.x / 2, 0, 0);
        m_boxColliderBig.size = new Vector3(m_uiSpriteBackground.gameObject.transform.localScale.x, m_uiSpriteBackground.gameObject.transform.localScale.y + 40, 1);
    }

    public void Cancel()
    {
        m_uiSpriteBackground.spriteName = "black";
    }

    public void Active()
    {
        m_uiSpriteBackground.spriteName = "blue";
    }

    public string GetID()
    {
        // Returns an empty string before Init has run.
        if (m_JsData == null)
        {
            return string.Empty;
        }
        return m_JsData["id"].ToString();
    }

    void OnClickItem()
    {
        m_ParentScript.Select(this);
    }

    void OnClickTex()
    {
        // Only cards and runes open details; coin rows do nothing here.
        if (m_JsData["type"].ToString() == "1")
        {
            TiptopCardDetails.CreateBaseCardID(m_JsData["tid"].ToString());
        }
        else if (m_JsData["type"].ToString() == "2")
        {
            TiptopCardDetails.CreateBaseRuneID(m_JsData["tid"].ToString());
        }
    }
}
