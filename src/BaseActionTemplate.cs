using UnityEngine;

/// <summary>
/// Shows the minimum overrides an action needs; CanRun returns true so the button is always
/// enabled.
/// </summary>
public class BaseActionTemplate : BaseAction
{
    /* * * * * * * * * * * * * *
     *  Example script, for making callback actions of GUI popups easily.
     * * * * * * * * * * * * * */

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Only logs; a real action puts its work here.
    /// </summary>
    public override void Run()
    {
        Debug.Log("BaseActionTemplate.Run()");
    }

    public override bool CanRun()
    {
        return true;
    }
}
