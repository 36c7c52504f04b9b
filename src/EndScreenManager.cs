/*
 * Shows the outcome of the game in its result text when the end scene starts, using two statics
 * set beforehand.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// The end scene. GameManager sets the outcome before it loads the scene.
/// </summary>
public class EndScreenManager : MonoBehaviour
{
    public static bool IsVictory;
    public static DemonFaction WinningFaction;

    [SerializeField]
    private TextMeshProUGUI _resultText;

    private void Start()
    {
        // Victory is checked first, so WinningFaction is ignored on a win; a defeat with faction
        // None means the factions together.
        if (IsVictory)
        {
            _resultText.text = "You made it! The company survived every day, and the demons never took over.";
        }
        else if (WinningFaction == DemonFaction.None)
        {
            _resultText.text = "Game over. The demons have taken over the company together.";
        }
        else
        {
            _resultText.text = $"Game over. The {WinningFaction} demons have taken over the company.";
        }
    }
}
