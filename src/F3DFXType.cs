/// <summary>
/// Named effect kinds with fixed integer codes from 0 to 11, in declaration order.
/// </summary>
public enum F3DFXType
{
    Vulcan = 0,
    SoloGun = 1,
    Sniper = 2,
    ShotGun = 3,
    Seeker = 4,
    RailGun = 5,
    PlasmaGun = 6,
    PlasmaBeam = 7,
    PlasmaBeamHeavy = 8,
    LightningGun = 9,
    FlameRed = 10,
    LaserImpulse = 11
}
