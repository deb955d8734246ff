/*
 * Names the spawnable effects; each ParticleSpawner carries one as its name.
 */
namespace Core.Utilities
{
    public enum ParticleName
    {
        None,
        MoneyBlast,
        Angry,
        ExplosionWhite,
        SpaceshipDust
    }
}
