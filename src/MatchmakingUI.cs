/*
 * Declares MatchmakingUI as a component with no fields or methods.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PathologicalGames;
using SimpleJSON;

public class MatchmakingUI : MonoBehaviour
{
}
