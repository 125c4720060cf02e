/*
 * Shared base of the attack controllers: it keeps the robo they act for and a useDir flag that
 * RoboControl reads to choose sweep or circle targeting.
 */
using UnityEngine;

public class AttackController
{
    protected RoboControl robo;
    public bool useDir = true;
    public AttackController(RoboControl robo)
    {
        this.robo = robo;
    }
}
