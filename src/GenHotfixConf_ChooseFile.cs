/*
 * Resolves book keys and platform aliases through dictionaries built lazily from inspector lists,
 * then formats URL roots for asset bundle and hotfix folders. An unmapped book falls back to
 * urlRoot_/kbook. An unmapped platform string comes back unchanged.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

//每个kpoint需要生成当前的platform，这样来回切换平台，或者每次都重新生成时，没有的平台无法再进后台
public class GenHotfixConf_ChooseFile : MonoBehaviour {
    public string urlRoot_;

    [System.Serializable]
    public class KPointBookMap {
        public string kbook_;
        public string book_;
        public string urlRoot_;
    }

    [System.Serializable]
    public class KPlatform {
        public string platform_;
        public List<string> platforms_;
    }

    [SerializeField]
    public List<KPointBookMap> bookMaps_;
    Dictionary<string, KPointBookMap> bookDic_;

    public List<KPlatform> platformMaps_;
    Dictionary<string, string> platforms_;

    /// <summary>
    /// Built once on first use, so later edits to bookMaps_ are not seen. An empty or null list
    /// leaves the dictionary null and is retried on the next call. With duplicate kbook_ values,
    /// the last entry wins.
    /// </summary>
    void TryInitBookDic() {
        if (null == bookDic_) {
            if (null != bookMaps_ && bookMaps_.Count > 0) {
                bookDic_ = new Dictionary<string, KPointBookMap>();
                foreach (var map in bookMaps_) {
                    if (!bookDic_.ContainsKey(map.kbook_))
                        bookDic_.Add(map.kbook_, map);
                    else
                        bookDic_[map.kbook_] = map;
                }
            }
        }
    }

    public string ToBookStr(string kbook) {
        TryInitBookDic();

        if (null != bookDic_ && bookDic_.ContainsKey(kbook)) {
            kbook = bookDic_[kbook].book_;
        }

        return kbook;
    }

    /// <summary>
    /// An unmapped "b1" gives "root/b1" when urlRoot_ is "root". A mapped key returns its entry's
    /// urlRoot_ as is.
    /// </summary>
    public string ToBookUrlRoot(string kbook) {
        TryInitBookDic();

        if (null != bookDic_ && bookDic_.ContainsKey(kbook)) {
            kbook = bookDic_[kbook].urlRoot_;
        } else {
            kbook = string.Format("{0}/{1}", urlRoot_, kbook);
        }

        return kbook;
    }

    /// <summary>
    /// Gives, for example, "root/b1/AssetBundles/1_02/ios".
    /// </summary>
    public string ToKPointAssetRelativePath_AB(string kbook, string kpoint, string platform) {
        var urlRoot = ToBookUrlRoot(kbook);
        return string.Format("{0}/{1}/{2}/{3}", urlRoot, "AssetBundles", kpoint, platform);
    }

    public string ToKPointAssetRelativePath_Hotfix(string kbook, string platform) {
        var urlRoot = ToBookUrlRoot(kbook);
        return string.Format("{0}/{1}/{2}", urlRoot, "Hotfix", platform);
    }

    /// <summary>
    /// Every alias in an entry maps to that entry's platform_, and later entries overwrite earlier
    /// ones. Unlike the book dictionary, this one is created even from an empty list, so it is
    /// never rebuilt.
    /// </summary>
    public string ToPlatformStr(string str) {
        if (null == platforms_) {
            platforms_ = new Dictionary<string, string>();
            if (null != platformMaps_ && platformMaps_.Count > 0) {
                foreach (var map in platformMaps_) {
                    foreach (var value in map.platforms_) {
                        if (!platforms_.ContainsKey(value))
                            platforms_.Add(value, map.platform_);
                        else
                            platforms_[value] = map.platform_;
                    }
                }
            }
        }

        if (platforms_.ContainsKey(str)) {
            str = platforms_[str];
        }

        return str;
    }
}
