/*
 * Spawns one of three particle prefabs at a world position, reached through a static instance that
 * the first component to wake claims.
 */
using UnityEngine;

public enum ParticleTypes
{
    EleminateToken,TokenEleminated, Win
}
public class ParticleManager : MonoBehaviour
{
    [SerializeField]
    private GameObject eleminateTokenParticle;

    [SerializeField]
    private GameObject tokenEleminatedParticle;

    [SerializeField]
    private GameObject winParticle;

    public static ParticleManager Instance;

    private void Awake()
    {
        // Later copies leave Instance unchanged, so the first one to wake stays the shared one.
        if(Instance == null)
        {
            Instance = this;
        }
    }

    public void PlayParticle(ParticleTypes particleType, Vector3 position)
    {
        // Each case spawns an unparented, unrotated copy and keeps no reference, so this method
        // never destroys it; other enum values spawn nothing.
        switch (particleType)
        {
            case ParticleTypes.EleminateToken:
                Instantiate(eleminateTokenParticle, position, Quaternion.identity);
                break;
            case ParticleTypes.TokenEleminated:
                Instantiate(tokenEleminatedParticle, position, Quaternion.identity);
                break;
            case ParticleTypes.Win:
                Instantiate(winParticle, position, Quaternion.identity);
                break;
        }
       
    }
}
