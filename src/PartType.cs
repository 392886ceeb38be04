/// <summary>
/// Kind of a car part, in Garage's order of the stat it improves: 0 engine torque, 1 brake torque,
/// 2 engine RPM, 3 speed. EngineBlock is EnemyDrop's fallback.
/// </summary>
public enum PartType
{
    EngineBlock,
    BrakeDisc,
    Turbocharger,
    Transmission
}
