/*
 * At Start, when the system language is Russian, replaces the text, font and style of the Text
 * component on the same object with the inspector values; other languages keep the existing text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleTextLocalisation : MonoBehaviour
{
    [SerializeField]
    [TextArea]
    string _localeText;
    [SerializeField]
    Font m_Font;
    [SerializeField]
    FontStyle m_Style = FontStyle.Bold;

    void Start()
    {
        if(Application.systemLanguage != SystemLanguage.Russian)
        {
            return;
        }
        var txt = gameObject.GetComponent<Text>();
        txt.font = m_Font;
        txt.fontStyle = m_Style;
        txt.text = _localeText;
    }
}
