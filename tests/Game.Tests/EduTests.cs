using UnityEngine;
using Xunit;

/// <summary>
/// The education centre's task view: answers given through its rows are kept per task.
/// </summary>
public class EduTests
{
    // The row prefabs of the task view, as assets (their serialized widgets are filled in by the engine).
    private static GuiEduQuestions NewTaskView()
    {
        World.Fresh();
        EngineHost.RegisterPrefab("Edu/Question", () => new GameObject("Question", typeof(UILabel)));
        EngineHost.RegisterPrefab("Edu/Choice", () =>
        {
            GameObject row = new GameObject("Choice", typeof(UIWidget));
            UIToggle[] toggles = new UIToggle[3];
            for (int i = 0; i < 3; i++)
            {
                toggles[i] = new GameObject("toggle" + i, typeof(BoxCollider), typeof(UIToggle)).GetComponent<UIToggle>();
                toggles[i].transform.parent = row.transform;
            }
            Host.Build.Set(row.AddComponent<GuiChoiceWidget>(), "toggles", toggles);
            return row;
        });
        EngineHost.RegisterPrefab("Edu/Freetext", () => new GameObject("Freetext", typeof(UIWidget), typeof(GuiFreetextWidget)));
        EngineHost.RegisterPrefab("Edu/Submit", () => new GameObject("Submit", typeof(UIWidget), typeof(GuiSubmitAnswerWidget)));

        // Built as a scene, so the engine fills its serialized widgets.
        GuiEduQuestions view = null;
        EngineHost.RegisterScene("EduTasks", () =>
        {
            view = new GameObject("GuiEduQuestions").AddComponent<GuiEduQuestions>();
            Host.Build.Set(view, "questionLabelPrefab", Resources.Load<GameObject>("Edu/Question"));
            Host.Build.Set(view, "choiceWidgetPrefab", Resources.Load<GameObject>("Edu/Choice"));
            Host.Build.Set(view, "freetextWidgetPrefab", Resources.Load<GameObject>("Edu/Freetext"));
            Host.Build.Set(view, "submitWidgetPrefab", Resources.Load<GameObject>("Edu/Submit"));
            Host.Build.Unset(view, "choiceProgress");
        });
        Application.LoadLevel("EduTasks");
        EngineHost.Step();
        return view;
    }

    private static Transform Row(GuiEduQuestions view, string name)
    {
        return view.table.transform.Find(name);
    }

    private static void Click(Component target)
    {
        target.gameObject.SendMessage("OnClick");
    }

    [Fact]
    public void TaskProgressIsTheShareOfQuestionsAnsweredAndSaved()
    {
        GuiEduQuestions view = NewTaskView();
        UIButton next = Host.Build.Get<UIButton>(view, "buttonNextQuestion");

        // EduTask2: two choice questions and a free-text one. Answer B to the first, skip the
        // second, write the third.
        view.ShowTask("EduTask2");
        Click(Row(view, "000 b Choice").Find("toggle1"));
        Click(next);
        Click(next);
        Row(view, "002 b Freetext").GetComponentInChildren<UIInput>().value = "It keeps the oil from rising";
        view.SaveAnswers();
        Assert.Equal(0f, view.TaskProgress("EduTask3"));

        // Another task is opened; the first one's progress comes from the saved answers.
        view.ShowTask("EduTask3");
        Assert.Equal(2f / 3f, view.TaskProgress("EduTask2"), 4);

        view.ShowTask("EduTask2");
        Assert.True(Row(view, "000 b Choice").Find("toggle1").GetComponent<UIToggle>().value);
        Assert.Equal(2f / 3f, view.TaskProgress("EduTask2"), 4);
    }
}
