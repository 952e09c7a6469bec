/*
 * Places starCount particles once at random points in a shell between minRadius and maxRadius,
 * then pauses the system so they stay fixed.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class StarSystem : MonoBehaviour
{
    [HideInInspector] public ParticleSystem ps;
    public GameObject starSystemPrefab;
    public int starCount = 500;
    public float minRadius = 100f, maxRadius = 120f;

    void Awake()
    {
        ps = GetComponent<ParticleSystem>();
        ps.Emit(starCount);
        ParticleSystem.Particle[] parts = new ParticleSystem.Particle[starCount];
        // May return fewer than starCount if the system caps its particles; only those are placed.
        int numStars = ps.GetParticles(parts);

        for (int i = 0; i < numStars; i++)
        {
            Vector3 pos = Random.onUnitSphere;
            pos *= Random.Range(minRadius, maxRadius);
            parts[i].position = pos;
        }

        ps.SetParticles(parts, numStars);
        ps.Pause();
    }
}
