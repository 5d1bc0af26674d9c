/*
 * Pulls the body back toward its start position each frame, using a Lerp factor of deltaTime ×
 * _ReturnSpeed. With ignoreTimescale it measures real time, so the body keeps returning while the
 * game is paused.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Nevalyashka : MonoBehaviour
{
    public bool ignoreTimescale;
    private float m_LastRealTime;

    Rigidbody2D rb;
    Vector2 startPosition;

    public float _ReturnSpeed = 50;
    bool _FigureReturning;

    public float centerMass = 15;
    public float force;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        startPosition = rb.position;
        m_LastRealTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        float deltaTime = Time.deltaTime;
        if (ignoreTimescale)
        {
            deltaTime = (Time.realtimeSinceStartup - m_LastRealTime);
            m_LastRealTime = Time.realtimeSinceStartup;
        }


        // Lerp clamps the factor to 1, so at 50 a 0.02 s frame snaps the body straight back.
        float step = deltaTime * _ReturnSpeed;

        Vector2 myPosition = Vector2.Lerp(rb.position, startPosition, step);
        rb.MovePosition(myPosition);
    }

}
