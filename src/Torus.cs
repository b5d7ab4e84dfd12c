/*
 * On any collision the torus plays its sound and jumps, to its start point if it hit a
 * Floor-tagged collider and otherwise to the hit collider's position; a tagged controller body
 * follows it and the main camera moves by the same amount.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Torus : MonoBehaviour
{
    Rigidbody _controller;
    List<Collider> _colliders;
    Vector3 _startPos;

    public void Awake()
    {
        _controller = GameObject.FindGameObjectWithTag("Torus controller").GetComponent<Rigidbody>();
        _colliders = GetComponentsInChildren<Collider>().ToList();
        _startPos = transform.position;
    }

    public void OnCollisionEnter(Collision collision)
    {
        GetComponent<AudioSource>().Play();
        Vector3 newPos = collision.collider.tag == "Floor" ? _startPos : collision.collider.transform.position;
        GetComponent<Rigidbody>().isKinematic = true;
        _colliders.ForEach(c => c.isTrigger = true);
        transform.position = newPos;
        GetComponent<Rigidbody>().isKinematic = false;
        _colliders.ForEach(c => c.isTrigger = false);
        Vector3 oldControllerPos = _controller.transform.position;
        _controller.transform.position = newPos;
        // The camera moves by the controller's delta, which keeps its offset from the controller.
        Vector3 delta = _controller.transform.position - oldControllerPos;
        Camera.main.transform.Translate(delta, Space.World);
    }
}
