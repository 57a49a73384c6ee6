/*
 * Keeps its object active only when the game's deploy type matches ActivateObjectForGameType.
 */
using UnityEngine;

public class GameTypeObjectActivator : MonoBehaviour
{
    public GameType ActivateObjectForGameType;

    void Awake()
    {
        gameObject.SetActive(GameManager.Instance.GameDeployType.Equals(ActivateObjectForGameType));
    }
}
