/*
 * Shows one of three renderers on a tower according to its support boosts: both when power and
 * speed support are on, otherwise power or phase alone, or none at all. SetIndication runs in
 * Start and then every frame, so the renderers follow the tower's flags without any events.
 */
using UnityEngine;

public class BoostIndicator : MonoBehaviour {
    public Renderer power;
    public Renderer phase;
    public Renderer both;
    public BaseTower tower;

    void Start () 
    {
        SetIndication();

    }

    void Update()
    {
        SetIndication();
    }

    void SetIndication()
    {
        // With no tower assigned, the renderers keep whatever state they had.
        if (tower == null) return;
        if (tower._powerSupportOn && tower._speedSupportOn)
        { 
            both.enabled = true;
            power.enabled = false;
            phase.enabled = false;
        }
        else if (tower._powerSupportOn)
        {
            power.enabled = true;
            both.enabled = false;
            phase.enabled = false;
        }
        else if (tower._speedSupportOn)
        {
            phase.enabled = true;
            both.enabled = false;
            power.enabled = false;
        }
        else
        {
            both.enabled = false;
            power.enabled = false;
            phase.enabled = false;
        }
    }
}
