/*
 * Copies GameState.Instance.Seeds into this object's Text component each frame; Awake caches the
 * component.
 */
using UnityEngine;
using UnityEngine.UI;

public class Text_Seeds : MonoBehaviour
{
    private Text text;
	
    private void Awake()
    {
        this.text = GetComponent<Text>();
    }
	
    private void Update()
    {
        text.text = GameState.Instance.Seeds.ToString();
    }
}
