/*
 * Keeps a pool of Bullet objects built from m_BulletBase. Start fills the pool, creating the
 * instances first when m_Generate is set. SpawnBullet pops a bullet and hands it its launch
 * settings, and NotifyBulletDisapear pushes it back. The public counters track how many bullets
 * are out, the highest that number has reached, and how often the pool had to grow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonoBulletPool : MonoBehaviour
{
    public int m_BulletsDisplayed;
    public int m_BulletMaxDisplayed;
    public int m_TotalAppear;
    public int m_TotalDisappear;
    public int m_TotalOverload;

    public GameObject m_BulletBase;

    [SerializeField]
    Bullet[] m_Bullets;
    private Stack<Bullet> m_StackBullets = new Stack<Bullet>();
    [SerializeField]
    bool[] m_BulletsInGameIndex;

    public bool m_Generate;
    bool m_ActiveTest = false;
    void SpawnAll(bool active)
    {
        for (int i = 0; i < m_Bullets.Length; i++)
        {
            SpawnBullet(transform, false, 0);
        }
    }

    void Start()
    {
        if (m_Generate)
        {
            for (int i = 0; i < m_Bullets.Length; i++)
            {
                m_Bullets[i] = Instantiate(m_BulletBase).GetComponent<Bullet>();
                m_Bullets[i].transform.SetParent(transform);
                m_Bullets[i].gameObject.name = m_BulletBase.name + "_" + i;
                m_Bullets[i].Hide(false);
            }
        }
        for (int i = 0; i < m_Bullets.Length; i++)
        {
            m_StackBullets.Push(m_Bullets[i]);
            m_Bullets[i].TrueInit(i);
        }
    }

    public void NotifyBulletDisapear(Bullet b)
    {
        m_BulletsDisplayed--;
        m_TotalDisappear++;
        m_StackBullets.Push(b);
    }
    public void NotifyBulletAppear()
    {
        m_TotalAppear++;
        m_BulletsDisplayed++;
        // High-water mark: with 3 bullets out and a recorded max of 2, the max becomes 3.
        if (m_BulletMaxDisplayed < m_BulletsDisplayed)
        {
            m_BulletMaxDisplayed = m_BulletsDisplayed;
        }
    }

    /// <summary>
    /// When the stack is empty, Peek throws InvalidOperationException, so a new bullet is built,
    /// pushed and initialised with index -1, and the Pop below always has one. That bullet stays in
    /// the pool once it is returned, and m_TotalOverload counts each such growth.
    /// </summary>
    public void SpawnBullet(Transform T, bool Friendly, float Error, int Type = -1, Transform Target = null, bool Orient = false)
    {
        try
        {
            m_StackBullets.Peek();
        }
        catch (InvalidOperationException)
        {
            Bullet b = Instantiate(m_BulletBase).GetComponent<Bullet>();
            b.transform.SetParent(transform);
            b.gameObject.name = m_BulletBase.name;
            b.Hide(false);
            m_StackBullets.Push(b);
            b.TrueInit(-1);
            m_TotalOverload++;
        }
        m_StackBullets.Pop().Init(T, Friendly, Error, Type, Target, Orient);
        NotifyBulletAppear();
    }
}
