/*
 * Wraps a required InputField and exposes its text, character limit and change event through its
 * own members. When IsDefaultMode is true, which the method returns in both its branches, text
 * reads and writes the InputField directly and Start forwards the field's change event into
 * onValueChanged. The other branch keeps the value in a private string, writes it to the text
 * component, masks it for password fields and manages the placeholder itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(InputField))]
public class CustomInputText : MonoBehaviour
{

    public InputField.OnChangeEvent onValueChanged;
    [SerializeField]
    private bool forceDefault;
    private InputField _inputField;
    void Start()
    {
        _inputField = gameObject.GetComponent<InputField>();
        SetCustomInput();
        if (!IsDefaultMode())
            return;
        _inputField.onValueChanged.AddListener((string s) =>
        {
            if (onValueChanged != null)
                onValueChanged.Invoke(_inputField.text);
        });
    }

    public InputField inputField { get { return _inputField; } }

    private bool IsDefaultMode()
    {
        if (forceDefault)
            return true;
        return true;
    }

    private void SetCustomInput()
    {
        IsDefaultMode();
    }

    public void ShowCustomInput()
    {
        IsDefaultMode();
    }

    public int characterLimit
    {
        get
        {
            // Fetches the InputField lazily because these accessors can run before Start has
            // cached it.
            if (_inputField == null)
                _inputField = gameObject.GetComponent<InputField>();
            return _inputField.characterLimit;
        }
        set
        {
            if (_inputField == null)
                _inputField = gameObject.GetComponent<InputField>();
            _inputField.characterLimit = value;
        }
    }

    private string _inputText = string.Empty;
    public string text
    {
        get
        {
            if (IsDefaultMode())
            {
                if (_inputField == null)
                    _inputField = gameObject.GetComponent<InputField>();
                return _inputField.text;
            }
            return _inputText;
        }
        set
        {
            if (IsDefaultMode())
            {
                if (_inputField == null)
                    _inputField = gameObject.GetComponent<InputField>();
                _inputField.text = value;
            }
            else
            {
                // onValueChanged fires only when the stored value actually changes, though the
                // display and placeholder are refreshed on every set.
                bool changed = false;
                if (_inputText != value)
                {
                    _inputText = value;
                    changed = true;
                }
                if (_inputField == null)
                    _inputField = gameObject.GetComponent<InputField>();
                _inputField.textComponent.text =  GetShowText(_inputText);
                if (string.IsNullOrEmpty(_inputText))
                {
                    _inputField.placeholder.gameObject.SetActive(true);
                }
                else
                {
                    _inputField.placeholder.gameObject.SetActive(false);
                }
                if (changed)
                {
                    if (onValueChanged != null)
                        onValueChanged.Invoke(_inputText);
                }
            }
        }
    }

    private string GetShowText(string txt)
    {
        // Only password fields are masked; every other content type shows the text as stored.
        if (_inputField.contentType == InputField.ContentType.Password)
        {
            txt = GetRepeatText(txt);
        }
        return txt;
    }

    /// <summary>
    /// Builds one repeat string per character, so "abc" becomes "***"; null or empty input returns
    /// an empty string.
    /// </summary>
    private string GetRepeatText(string txt,string repeatText = "*")
    {
        if (string.IsNullOrEmpty(txt))
            return "";
        int num = txt.Length;
        txt = string.Empty;
        for (int i = 0; i < num; i++)
        {
            txt += repeatText;
        }
        return txt;
    }
}
