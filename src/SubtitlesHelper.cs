/*
 * Keeps a UILabel's bitmap font and size matched to the game's current language, in edit mode as
 * well. Initialize gets the label and loads four font prefabs from Resources, and it must run
 * before SetLanguage; Start calls them in that order. LateUpdate compares the saved language with
 * GameDataCenter.language and applies the font again only when the language has changed.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SubtitlesHelper : MonoBehaviour {

	private UILabel m_label;

	private static readonly string m_pathEngFont = "Fonts/EngFontsPrefab";
	private static readonly string m_pathJapFont = "Fonts/JapFontsPrefab";
	private static readonly string m_pathChtFont = "Fonts/ChtFontsPrefab";
	private static readonly string m_pathChsFont = "Fonts/ChsFontsPrefab";

	private UIFont m_engFonts;
	private UIFont m_japFonts;
	private UIFont m_chtFonts;
	private UIFont m_chsFonts;

	private Option.Language m_lastLanguage;

	private void Start () 
	{
		Initialize ();
		SetLanguage ();
	}

	private void LateUpdate () 
	{
		if (m_lastLanguage != GameDataCenter.language) {
			SetLanguage ();
		}
	}

	public void SetLanguage()
	{
		// English and any language not listed here use the English font at size 13; the other
		// three languages use size 11.
		switch (GameDataCenter.language) {

			case Option.Language.English:{
				m_label.bitmapFont = m_engFonts;
				m_label.fontSize = 13;
				break;
			}

			case Option.Language.Japanese:{
				m_label.bitmapFont = m_japFonts;
				m_label.fontSize = 11;
				break;
			}

			case Option.Language.ChineseTraditional:{
				m_label.bitmapFont = m_chtFonts;
				m_label.fontSize = 11;
				break;
			}

			case Option.Language.ChineseSimplified:{
				m_label.bitmapFont = m_chsFonts;
				m_label.fontSize = 11;
				break;
			}

			default:{
				m_label.bitmapFont = m_engFonts;
				m_label.fontSize = 13;
				break;
			}
		}

		// Saving the applied language stops LateUpdate from setting the font again on every frame.
		m_lastLanguage = GameDataCenter.language;
	}

	public void Initialize()
	{
		m_label = GetComponent (typeof(UILabel)) as UILabel;

		GameObject chtFontsObj = Resources.Load(m_pathChtFont) as GameObject;
		GameObject chsFontsObj = Resources.Load(m_pathChsFont) as GameObject;
		GameObject engFontsObj = Resources.Load(m_pathEngFont) as GameObject;
		GameObject japFontObj  = Resources.Load(m_pathJapFont) as GameObject;

		// Each prefab must have a UIFont. If a prefab is not found, its variable is null and this
		// GetComponent call throws.
		m_engFonts = engFontsObj.GetComponent<UIFont>();
		m_japFonts = japFontObj.GetComponent<UIFont>();
		m_chtFonts = chtFontsObj.GetComponent<UIFont>();
		m_chsFonts = chsFontsObj.GetComponent<UIFont>();

		m_lastLanguage = GameDataCenter.language;
	}
}
