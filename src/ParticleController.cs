using UnityEngine;

/// <summary>
/// Emits effect particles at tile cells through the scene's particle system.
/// </summary>
public class ParticleController : MonoBehaviour
{
    public ParticleSystem particles;

    static ParticleController instance;

    void Awake()
    {
        instance = this;
    }

    public static void Emit(Vector2Int cell, int count, Gradient colours)
    {
        ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams();
        emitParams.position = new Vector3(cell.x + 0.5f, cell.y + 0.5f, 0f);
        emitParams.startColor = colours.Evaluate(Random.value);
        instance.particles.Emit(emitParams, count);
    }
}
