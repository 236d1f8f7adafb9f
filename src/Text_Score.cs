/*
 * Shows the GameState score every frame, zero-padded to eight digits, so 42 displays as 00000042.
 */
using UnityEngine;
using UnityEngine.UI;

public class Text_Score : MonoBehaviour
{
    private Text text;
	
    private void Awake()
    {
        this.text = GetComponent<Text>();
    }
	
    private void Update()
    {
        text.text = GameState.Instance.Score.ToString("D8");
    }
}
