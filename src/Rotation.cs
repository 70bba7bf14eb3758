/*
 * While enabled, turns the object about its local z axis by degrees every delay seconds. It counts
 * in real time, so a timeScale of 0 does not stop it.
 */
using System.Collections;
using UnityEngine;

public class Rotation : MonoBehaviour
{
    [SerializeField]  int degrees = 10;
    [SerializeField] float delay = 0.1f;

    void OnEnable()
    {
        StartCoroutine(Rotate());
    }


    IEnumerator Rotate()
    {
        Vector3 rotation = new Vector3(0, 0, degrees);
        while (true)
        {
            transform.Rotate(rotation);
            yield return new WaitForSecondsRealtime(delay);
        }
    }
}
