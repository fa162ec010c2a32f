/*
 * Moves a pooled bolt in a straight line toward the point its shooter aimed at, 1.2 above the
 * target's position. It returns the bolt to the pool 2.5 s after it is enabled, or 0.2 s after it
 * touches an "Enemy" or "Player1" collider.
 */
using UnityEngine;
using System.Collections;

public class BoltScript : ComponentObject
{
    private Vector3 direction;

    private float timeEnd = 2.5f;

    private float speedBolt = 0.85f;

    private float maxPos = 50;

    private void Update()
    {
       
        // The target lies 50 units ahead, so each frame the bolt advances the full 0.85 step; the
        // speed is per frame, not per second.
        mainTransform.position = Vector3.MoveTowards(mainTransform.position, mainTransform.position + direction * maxPos, speedBolt);
    }

    private void SetDirection(Transform trans)
    {
        direction = (trans.position + Vector3.up * 1.2f - mainTransform.position).normalized;
        mainTransform.LookAt(trans.position + Vector3.up * 1.2f);
        mainTransform.eulerAngles += Vector3.right * 90;
    }

    private void OnEnable()
    {
        // Pooled bolts are re-enabled for reuse, so the lifetime must be reset from any earlier
        // 0.2 s hit value.
        timeEnd = 2.5f;
        StartCoroutine(DestroyBolt());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Enemy") || other.CompareTag("Player1"))
        {
            timeEnd = 0.2f;
            StartCoroutine(DestroyBolt());
        }
    }

    private IEnumerator DestroyBolt()
    {
        yield return new WaitForSeconds(timeEnd);
        ObjectPool.Recycle(mainGameObject);
    }
}
