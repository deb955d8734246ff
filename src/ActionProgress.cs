/*
 * Shows a pooled circular progress bar over Root each time an AI reaches the link point, and
 * Update fills it over ProgressTime seconds. The fill runs at double speed while cash speed-up is
 * on. On completion the bar is reset to 0, moved back under the pool root and released to EZPool.
 * Start registers the prefab with EZPool and records the pool root on GameManagerNew if none is
 * set yet.
 */
using Core.Utilities;
using MelroNia;
using UnityEngine;

public class ActionProgress : ActionBase
{
    /// <summary>
    /// Seconds per fill. For example, 1 with speed-up on fills in about 0.5 real seconds.
    /// </summary>
    public float ProgressTime = 1.0f;
    private float addTime;
    private string poolName = "Effects/CircleProgress";
    private GameObject progress;
    private CircleProgress circleProgress;
    private bool isProgressing;

    private TargetBase target;

    // Start is called before the first frame update
    void Start()
    {
        Init();
        EZPool.Instance.Regist(poolName, EZResource.Instance.LoadRes(poolName, false) as GameObject, 2, true);
        if (!GameManagerNew.Instance.EZPoolRoot)
        {
            GameManagerNew.Instance.EZPoolRoot = EZPool.Instance.Root;
        }
        this.target = this.GetComponent<TargetBase>();
    }

    protected override void Init()
    {
        base.Init();
        this.link.RunAction += ReachAction;
    }
    private void Update()
    {
        if (this.isProgressing == true)
        {
            if(GameManager.instance.isCashSpeedUp)
            {
                this.addTime += Time.deltaTime*2;
                // The selector's TimeScale is set every frame to match the current fill rate.
                this.target.LinkSelector.TimeScale = 2;
            }
            else
            {
                this.addTime += Time.deltaTime;
                this.target.LinkSelector.TimeScale = 1;
            }

            if (this.addTime >= this.ProgressTime)
            {
                this.isProgressing = false;
                this.addTime = 0;
                this.circleProgress.OnProgressChanged(0);
                // Moved back under the pool root before release, because GenerateCircleProgress
                // parented it to the world canvas.
                progress.transform.SetParent(GameManagerNew.Instance.EZPoolRoot);
                EZPool.Instance.Destory(progress);
            }
            else
            {
                // Example: addTime 0.25 with ProgressTime 1 gives a quarter-filled bar.
                this.circleProgress.OnProgressChanged(this.addTime / this.ProgressTime);
            }
        }
    }

    protected override void ReachAction()
    {
        this.GenerateCircleProgress();
        this.isProgressing = true;
    }
    protected override void LeaveAction() { }

    private void GenerateCircleProgress()
    {
        this.progress = EZPool.Instance.Create(this.poolName);
        this.circleProgress = this.progress.GetComponent<CircleProgress>();
        this.circleProgress.SetProgressData(this.Root, GameManagerNew.Instance.GameWorldCanvas);
        progress.transform.SetParent(GameManagerNew.Instance.GameWorldCanvas, false);
        progress.SetActive(true);
    }
}
