// Stand-in for NGUI's EventDelegate: a callback held in the List<EventDelegate> events of the widgets
// (onClick, onChange, onSubmit, onFinished), run in order by EventDelegate.Execute(list).
using System.Collections.Generic;

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [System.NonSerialized] private Callback mCallback;

    public EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public bool Execute()
    {
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(this, obj)) return true;
        if (obj is Callback cb) return mCallback != null && mCallback.Equals(cb);
        EventDelegate other = obj as EventDelegate;
        return other != null && mCallback != null && mCallback.Equals(other.mCallback);
    }

    public override int GetHashCode()
    {
        return mCallback != null ? mCallback.GetHashCode() : 0;
    }

    public override string ToString()
    {
        return mCallback == null ? "[delegate]" : (mCallback.Target != null ? mCallback.Target.GetType().Name + "." : "") + mCallback.Method.Name;
    }

    // Runs every delegate of the list; the callbacks may change the list while it runs.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null || list.Count == 0) return;
        EventDelegate[] copy = list.ToArray();
        for (int i = 0; i < copy.Length; ++i)
        {
            if (copy[i] != null) copy[i].Execute();
        }
    }
}
