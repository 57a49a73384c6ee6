/*
 * Keeps one NearEnemyInfo marker per enemy ship and decides each frame which markers to show.
 * AddInfo creates markers hidden. Update waits until the player has a last checkpoint, drops
 * markers whose ship is gone and refreshes distances. It shows a marker only for an enemy whose
 * PhysicalPlace is greater than the player's and that is closer than NearDistance.
 */
using UnityEngine;
using System.Collections.Generic;

public class NearEnemyInfoController : MonoBehaviour {

    public float NearDistance;
    public GameObject NearEnemyInfoPrefab;

    List<NearEnemyInfo> Infos = new List<NearEnemyInfo>();

    bool infosEnabled = true;

    public void AddInfo(Ship enemyShip)
    {
        // The player's own ship gets no marker.
        if (enemyShip == GameManager.Instance.CurrentModel.RaceRules.Player) return;

        GameObject infoPanel = NGUITools.AddChild(gameObject, NearEnemyInfoPrefab);
        NearEnemyInfo info = infoPanel.GetComponent<NearEnemyInfo>();

        info.ShipOwner      = enemyShip;
        info.ShipNameLabel.text = enemyShip.name;
        info.Controller     = transform;

        info.gameObject.SetActive(false);

        Infos.Add(info);
    }

    public void DisableInfos()
    {
        infosEnabled = false;

        this.gameObject.SetActive(false);

        Infos.ForEach(info => { info.Hide(); });
    }

    public void HideInfos()
    {
        Infos.ForEach(info => { info.Hide(); });
    }

    void Update()
    {
        if (
            !infosEnabled ||
            GameManager.Instance.CurrentModel == null ||
            GameManager.Instance.CurrentModel.RaceRules == null ||
            GameManager.Instance.CurrentModel.RaceRules.Player == null ||
            GameManager.Instance.CurrentModel.RaceRules.Player.Stats.LastCheckpoint == null) return;

        Vector3 playerPos = GameManager.Instance.CurrentModel.RaceRules.Player.transform.position;
        int playerPlace = GameManager.Instance.CurrentModel.RaceRules.Player.Stats.PhysicalPlace;

        // Unity's bool test treats destroyed ships as false; the marker objects are destroyed
        // before RemoveAll drops the list entries, which would otherwise lose the references.
        Infos.FindAll(info => !info.ShipOwner).ForEach(info => Destroy(info.gameObject));
        Infos.RemoveAll(info => !info.ShipOwner);
        
        foreach (NearEnemyInfo info in Infos)
        {
            info.CalculateDistance(playerPos);

            // A shown marker is hidden once its ship is at or ahead of the player's place, or
            // behind but out of range; a disconnected owner hides its marker in any state.
            if ( 
                (info.ShipOwner.Stats.WasPlayerDisconnected) || 
                (info.showed == true && 
                ((info.ShipOwner.Stats.PhysicalPlace > playerPlace && !IsEnemyNear(info)) || 
                 info.ShipOwner.Stats.PhysicalPlace <= playerPlace)) )
            {
                info.Hide();
            }

            if (info.showed == false && info.ShipOwner.Stats.PhysicalPlace > playerPlace && IsEnemyNear(info))
            {
                info.Show();
            }
        }
    }

    private bool IsEnemyNear(NearEnemyInfo enemyInfo)
    {
        return enemyInfo.DistanceToPlayer < NearDistance;
    }
}
