/*
 * Collects follower transforms that enter this object's trigger, up to maxFollowers, and announces
 * each new one through OnFollowerCollide with this transform and the follower. Runner detection
 * and knock events remove entries. While sprint is enabled, no new followers are taken.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FollowersPositions : MonoBehaviour
{
    public int maxFollowers;
    public List<Transform> aliveFollowers;
    public static event Action<Transform, Transform> OnFollowerCollide = delegate { };
    private bool ignoreRunners;

    void Awake()
    {
        aliveFollowers = new List<Transform>();
    }

    private void OnEnable()
    {
        BullringRecount.OnRunnerDetect += OnRunnerDetected;
        RunnerKnocked.OnRunnerKnock += OnRunnerKnocked;
        GameController.OnSprintEnable += OnSprintEnabled;
        GameController.OnSprintDisable += OnSprintDisable;
    }

    private void OnDisable()
    {
        BullringRecount.OnRunnerDetect -= OnRunnerDetected;
        RunnerKnocked.OnRunnerKnock -= OnRunnerKnocked;
        GameController.OnSprintEnable -= OnSprintEnabled;
        GameController.OnSprintDisable -= OnSprintDisable;
    }

    private void OnTriggerEnter(Collider other)
    {
        // A follower is added only if it is tagged Follower, the list is below maxFollowers,
        // sprint is off and it isn't already listed, so a follower that re-enters is never counted
        // twice.
        if (other.tag == "Follower" && aliveFollowers.Count < maxFollowers && !ignoreRunners && !aliveFollowers.Contains(other.transform))
        {
            aliveFollowers.Add(other.transform);
            OnFollowerCollide(transform, other.transform);
        }
    }

    private void OnRunnerDetected(Transform other)
    {
        // List.Remove does nothing when the transform is absent, so a runner that was never
        // collected is ignored.
        aliveFollowers.Remove(other);
    }

    private void OnRunnerKnocked(Transform runner)
    {
        if (aliveFollowers.Contains(runner))
        {
            aliveFollowers.Remove(runner);
        }
    }

    private void OnSprintEnabled()
    {
        ignoreRunners = true;
    }

    private void OnSprintDisable()
    {
        ignoreRunners = false;
    }
}
