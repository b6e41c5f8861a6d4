/*
 * Holds the scene lights whose shadows SetDynamicSettings turns off, the singleton Instance set in
 * Awake, and the event fields forwarded from Update, LateUpdate and FixedUpdate, together with the
 * captured default physics step.
 */
using System;
using AI;
using DataScripts;
using GameUI;
using JetBrains.Annotations;
using ToolScripts.Extentions;
using Tools.Pathfinding;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public partial class GameManager
{
    public Light lightSource;
    public Light lightSourceForBonus;
    public static GameManager Instance;
    public UnityEvents onUpdate;
    public UnityEvents onLateUpdate;
    public UnityEvents onFixedUpdate;
    private float _defaultFixedDeltaTime;
    private GameObject UIObject;
}
