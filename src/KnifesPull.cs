using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

/// <summary>
/// Keeps a shared ring of 50 inactive knives that KnifeSpawn activates in turn.
/// </summary>
public class KnifesPull : MonoBehaviour
{
    [SerializeField]
    private ThrowingKnifeShellScript _knife;

    private static int _curKnifeNum;

    [SerializeField]
    private int _curKnifeNumDinamic;

    [SerializeField]
    private System.Collections.Generic.List<ThrowingKnifeShellScript> Knifes = new System.Collections.Generic.List<ThrowingKnifeShellScript>();

    /// <summary>
    /// The list is static, so each Start of another instance renews the shared ring with its own
    /// 50 knives.
    /// </summary>
    private static System.Collections.Generic.List<ThrowingKnifeShellScript> KnifesStatic = new System.Collections.Generic.List<ThrowingKnifeShellScript>();

    private void Start()
    {
        KnifesStatic.Clear();
        for (int i = 0; i < 50; i++)
        {
            KnifesStatic.Add(Instantiate(_knife, _knife.transform.position, _knife.transform.rotation));
            KnifesStatic[i].transform.parent = this.gameObject.transform;
            KnifesStatic[i].gameObject.SetActive(false);
            Knifes.Add(KnifesStatic[i]);
        }
    }

    private void Update()
    {
		_curKnifeNumDinamic = _curKnifeNum;
    }

    /// <summary>
    /// The count argument is not used; each call activates exactly one knife.
    /// </summary>
    public static void KnifeSpawn(int count, Vector3 pos)
    {
        KnifesStatic[_curKnifeNum].transform.position = pos;
        KnifesStatic[_curKnifeNum].gameObject.SetActive(true);
        _curKnifeNum++;
        // The index wraps past the last knife, so every knife in the list is handed out in turn.
        if(_curKnifeNum >= KnifesStatic.Count)
        {
            _curKnifeNum = 0;
        }
    }
}
