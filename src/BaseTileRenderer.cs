/*
 * Abstract base for renderers given a Project, holding a serialized MeshFilter.
 */
using UnityEngine;
using GarvaRio;

public abstract class BaseTileRenderer : MonoBehaviour
{
    [SerializeField]
    protected MeshFilter _meshFilter;

    public abstract void SetProject(Project p);
}
