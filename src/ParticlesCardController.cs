/*
 * Loads a card's particle prefab into a PrefabProxy by looking up an id in the data model, and
 * removes the proxy's child objects one per frame; both run as coroutines on this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticlesCardController : MonoBehaviour
{
    public PrefabProxy prefabProxy;

    public void SetParticle(int particleId)
    {
        StartCoroutine(ConfigureProxy(particleId));
    }

    IEnumerator ConfigureProxy(int particleId)
    {
        foreach (var particlesDM in DataModel.current.cardParticlePrefabDMs)
        {
            // The int id is compared as a string against each entry's id, so the first entry whose
            // id equals the text of the number is used.
            if (particlesDM.id == particleId.ToString())
            {
                yield return StartCoroutine(prefabProxy.ChangeAssetCoroutine(particlesDM.prefabName, particlesDM.bundleId, null));
                // Stops after the first match; if nothing matches, no asset is loaded.
                break;
            }
        }
        yield return 0;
    }

    public void DeleteParticles()
    {
        StartCoroutine(DeleteParticlesCoroutine());
    }

    IEnumerator DeleteParticlesCoroutine()
    {
        while (prefabProxy.transform.childCount > 0)
        {
            // Destroy takes effect at frame end, so the loop yields each pass before childCount
            // drops.
            Destroy(prefabProxy.transform.GetChild(0).gameObject);
            yield return 0;
        }
        yield return 0;
    }


    /// <summary>
    /// Lets a caller yield on this to wait until all children are gone.
    /// </summary>
    public IEnumerator DeleteParticleCoroutineWait()
    {
        yield return StartCoroutine(DeleteParticlesCoroutine());
    }
}
