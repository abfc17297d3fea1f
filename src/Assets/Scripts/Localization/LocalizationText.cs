/*
 * Holds the localized strings for the current language, read from an XML text asset in Resources.
 * Language is an observable, and each change to it goes through LanguageOnChanged, which stores
 * the choice in GameSettings and rebuilds the key-to-text dictionary. Initialize picks the stored
 * language first, then the system language if it is English or Russian, and otherwise English.
 * GetText looks keys up, building the dictionary lazily when it is empty, and falls back to the
 * key itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Object = System.Object;

namespace Assets.Scripts.Localization
{
    public static class LocalizationText
    {
        /// <summary>
        /// The dictionary is cleared and refilled in place, never replaced, so it stays non-null
        /// after the static constructor.
        /// </summary>
        private static readonly IDictionary<string, string> _content;
        
        static LocalizationText()
        {
            _content= new Dictionary<string, string>();
            // The handler is subscribed after this initial value is set, so the default does not
            // load content. Content is built later by a value change or by the lazy Content
            // getter.
            Language = new Observable<string>("Russian");
            Language.Changed += LanguageOnChanged;
        }

        public static Observable<string> Language { get; private set; }

        public static void Initialize()
        {
            if (!string.IsNullOrEmpty(SingletonResourcesAsset<GameSettings>.Instance.Language))
            {
                Language.Value = SingletonResourcesAsset<GameSettings>.Instance.Language;
            }
            else if (UnityEngine.Application.systemLanguage.ToString() == "English" || UnityEngine.Application.systemLanguage.ToString() == "Russian")
            {
                Language.Value = UnityEngine.Application.systemLanguage.ToString();
            }
            else
            {
                Language.Value = "English";
            }
        }

        public static void SetLanguage(string language)
        {
            Language.Value = language;
        }

        private static void LanguageOnChanged(string language)
        {
            SingletonResourcesAsset<GameSettings>.Instance.Language = language;
            CreateContent();
        }

        public static string GetText(string key)
        {
            string value = string.Empty;
            Content.TryGetValue(key, out value);
            // A missing key or an empty value returns the key unchanged, so untranslated UI shows
            // its key instead of blank text.
            return string.IsNullOrEmpty(value) ? key : value;
        }

        private static IDictionary<string, string> Content
        {
            get
            {
                if (_content == null || _content.Count == 0)
                {
                    CreateContent();
                }
                return _content;
            }
        } 

        private static void AddContent(XmlNode xNode)
        {
            foreach (XmlNode node in xNode.ChildNodes)
            {
                // Only TextKey children are read. Each needs a name attribute, and its child whose
                // local name equals the current language supplies the text.
                if (node.LocalName != "TextKey") continue;

                var key = node.Attributes.GetNamedItem("name").Value;
                var text = string.Empty;
                foreach (XmlNode lanuagesNode in node)
                {
                    if (lanuagesNode.LocalName == Language.Value)
                    {
                        text = lanuagesNode.InnerText;
                        // A key found a second time has its text replaced by an error message. Any
                        // further repeat takes this branch again and stores the same message.
                        if (_content.ContainsKey(key))
                        {
                            _content.Remove(key);
                            _content.Add(key, key + " has been found multiple times in the XML allowed only once!");
                        }
                        else
                        {
                            // Empty text is stored as a message naming the key, so GetText falls
                            // back to the bare key only for keys absent from the file.
                            _content.Add(key, !string.IsNullOrEmpty(text) ? text : "No TextMeshProUGUI for " + key + " found");
                        }
                        break;
                    }
                }
                    
            }
        }

        private static void CreateContent()
        {

            var doc = new XmlDocument();
            // A null XmlResolver stops the parser from resolving external resources such as DTDs
            // while loading.
            doc.XmlResolver = null;
            var reader = new StringReader((UnityEngine.Resources.Load("WIllLocalTexts") as UnityEngine.TextAsset).text);
            doc.LoadXml(reader.ReadToEnd());

            if (doc == null)
            {
                System.Console.WriteLine("Couldnt Load Xml");                
                return;
            }

            if (_content!= null)
            {
                _content.Clear();
            }

            // The TextKey list is read from the first child of the document's second top-level
            // node, so the file must keep that layout.
            var node = doc.ChildNodes.Item(1).ChildNodes.Item(0);
            AddContent(node);          
        }
    }
}
