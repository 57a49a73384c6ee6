/*
 * Shows a marker for one enemy ship that scales in and out with short tweens and follows the
 * ship's horizontal screen position every frame; CalculateDistance refreshes the distance used by
 * the controller and its label.
 */
using UnityEngine;

public class NearEnemyInfo : MonoBehaviour
{
    [HideInInspector]
    public Ship ShipOwner;
    
    public UILabel ShipNameLabel;
    public UILabel DistanceLabel;

    [HideInInspector]
    public Transform Controller;

    [HideInInspector]
    public bool showed = false;
    
    public float DistanceRecalculation;

    [HideInInspector]
    public float DistanceToPlayer;

    public void Show()
    {
        transform.localScale = Vector3.one;
        gameObject.SetActive(true);
        TweenScale tweenScale = TweenScale.Begin(gameObject, 0.1f, Vector3.one);
        tweenScale.onFinished += (t) =>
            {
                showed = true;
            };
    }

    public void Hide()
    {
        TweenScale tweenScale = TweenScale.Begin(gameObject, 0.1f, Vector3.zero);
        tweenScale.onFinished += (t) =>
            {
                // Deactivation waits for the 0.1 second scale-out, so showed stays true until the
                // tween ends.
                gameObject.SetActive(false);
                showed = false;
            };
    }

    void Update()
    {
        if (!ShipOwner) return;

        Vector3 currentPos = transform.localPosition;
        // The ship's position goes through race camera screen space and UI world space into the
        // controller's local space; only the negated x is applied.
        Vector3 screenPosition = RaceCamera.SceneMainCamera.WorldToScreenPoint(ShipOwner.transform.position);
        screenPosition = UICamera.currentCamera.ScreenToWorldPoint(screenPosition);
        screenPosition = Controller.InverseTransformPoint(screenPosition);

        currentPos.x = -screenPosition.x;

        gameObject.transform.localPosition = currentPos;
    }

    public void CalculateDistance(Vector3 playerPos)
    {
        DistanceToPlayer = Vector3.Distance(ShipOwner.transform.position, playerPos);
        // DistanceRecalculation scales world units for display, so 123.4 units at 10 shows 1234,
        // rounded and with group separators.
        DistanceLabel.text = string.Format("{0}", (DistanceToPlayer * DistanceRecalculation).ToString("N0"));
    }
}
