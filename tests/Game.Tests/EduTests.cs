using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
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

    // ---------------------------------------------------------------- from the main menu (host/Scenes.cs)

    private static void OpenAsStudent()
    {
        MainMenuTests.Do("click buttonEducationCenter", "click studentButton", "click studentContinueButton", "wait 0.5");
    }

    private static string PageHeader()
    {
        return MainMenuTests.Text("Page/Table/HeaderLabel(Clone)");
    }

    private static string Progress(string buttonKey, int percent)
    {
        return Local.STR[buttonKey] + "    " + percent + Local.STR["EduCenterProgress"];
    }

    // J21: the student's splash leads to today's programme; the header opens the themes and the glossary.
    [Fact]
    public void StudentReadsTodaysProgrammeAThemeAndTheGlossary()
    {
        MainMenuTests.StartGame();
        MainMenuTests.Do("click buttonEducationCenter", "click studentButton");
        Assert.True(MainMenuTests.Shown("BackgroundSplashScreenStudent/studentContinueButton"));
        Assert.False(MainMenuTests.Shown("BackgroundEdu/studentButton"));

        MainMenuTests.Do("click studentContinueButton", "wait 0.5");
        Assert.Equal("Today's programme", PageHeader());

        MainMenuTests.Do("click ButtonThemes");
        Assert.False(MainMenuTests.Shown("Page/Table/HeaderLabel(Clone)"));
        MainMenuTests.Do("click theme1Button", "wait 0.5");
        Assert.Equal("Theme 1: How oil is formed", PageHeader());
        Assert.False(MainMenuTests.Shown("theme2Button"));

        MainMenuTests.Do("click ButtonGlossary", "wait 0.5");
        Assert.Equal("Glossary", PageHeader());
        Assert.Equal("Licence", MainMenuTests.Text("Page/Table/DoubleColumnLabel(Clone)"));
    }

    // J22/J23: questions answered through the rows show as progress on the task button, are mailed on
    // the submit row (to the mail stand-in, started here) as typed and outlive a restart; reset forgets them.
    [Fact]
    public void AnsweredQuestionsShowAsProgressOnTheTaskButton()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string mailDir = Path.Combine(Path.GetTempPath(), "mail-" + Guid.NewGuid().ToString("N"));
        Services.ServiceRoutes.Mail = new Services.MailService(mailDir);
        Services.WebFiles web = new Services.WebFiles(Path.Combine(AppContext.BaseDirectory, "web"), port);
        web.Start();
        string prefs;
        try
        {
            prefs = MainMenuTests.StartGame(null, "--param", "domain=127.0.0.1:" + port);
            OpenAsStudent();
            MainMenuTests.Do("click ButtonTasks");
            Assert.Equal(Progress("EduTask1Button", 0), MainMenuTests.Text("buttonGameTasks/Label"));

            // GameTasks: three choice questions and a free-text one; answer the first and the last.
            MainMenuTests.Do("click buttonGameTasks");
            Assert.Equal(Local.STR["EduCenterQuestion"] + " 1", MainMenuTests.Text("questionNumberText"));
            MainMenuTests.Do("click A", "click buttonNextQuestion", "click buttonNextQuestion", "click buttonNextQuestion",
                "type inputAnswer Wear & tear < 5%", "click buttonNextQuestion");
            Assert.True(MainMenuTests.Shown("buttonSubmit"));
            MainMenuTests.Do("type inputStudentName Alice", "type inputTeacherEmail teacher@example.org", "click buttonSubmit", "wait 1");
            Assert.Equal("teacher@example.org", PlayerPrefs.GetString("teacherEmail"));
            Assert.Equal("Alice", PlayerPrefs.GetString("studentName"));
            Assert.Contains("Wear & tear < 5%", File.ReadAllText(Assert.Single(Directory.GetFiles(mailDir))));
        }
        finally
        {
            web.Stop();
        }

        MainMenuTests.Do("click ButtonTasks");
        Assert.Equal(Progress("EduTask1Button", 50), MainMenuTests.Text("buttonGameTasks/Label"));

        // The themed set averages its four tabs: one of EduTask3's three questions answered is 1/3 / 4.
        MainMenuTests.Do("click buttonThemedTasks", "click TabSeismology", "click B", "click ButtonTasks");
        Assert.Equal(Progress("EduTask2Button", 8), MainMenuTests.Text("buttonThemedTasks/Label"));

        MainMenuTests.StartGame(prefs);
        OpenAsStudent();
        MainMenuTests.Do("click ButtonTasks");
        Assert.Equal(Progress("EduTask1Button", 50), MainMenuTests.Text("buttonGameTasks/Label"));

        // Reset: the answers are gone and the student's splash comes again.
        MainMenuTests.Do("click buttonBackEdu", "click resetButton", "click studentButton");
        Assert.True(MainMenuTests.Shown("studentContinueButton"));
        MainMenuTests.Do("click studentContinueButton", "click ButtonTasks");
        Assert.Equal(Progress("EduTask1Button", 0), MainMenuTests.Text("buttonGameTasks/Label"));
    }

    // J24: the teacher's splash left by its Back: Teacher then opens the guide, with no page read yet.
    [Fact]
    public void TeacherSplashBackThenTeacherOpensTheGuide()
    {
        MainMenuTests.StartGame();
        MainMenuTests.Do("click buttonEducationCenter", "click teacherButton", "click buttonBackToStart");
        List<string> exceptions = new List<string>();
        Action<LogType, string> onLog = (type, text) => { if (type == LogType.Exception) exceptions.Add(text); };
        EngineHost.LogWritten += onLog;
        try
        {
            MainMenuTests.Do("click teacherButton", "wait 0.5");
        }
        finally
        {
            EngineHost.LogWritten -= onLog;
        }
        Assert.Empty(exceptions);
        Assert.True(MainMenuTests.Shown("ButtonLessons"));
        Assert.False(MainMenuTests.Shown("Page/Table/HeaderLabel(Clone)"));
    }

    // J24: the teacher's splash leads to the guide; the page last read comes back on the next visit.
    [Fact]
    public void TeacherReadsTheGuideAndComesBackToTheLastPage()
    {
        MainMenuTests.StartGame();
        MainMenuTests.Do("click buttonEducationCenter", "click teacherButton", "click teacherContinueButton", "wait 0.5");
        Assert.Equal("Introduction for teachers", PageHeader());
        MainMenuTests.Do("click ButtonLessons", "wait 0.5");
        Assert.Equal("Lessons", PageHeader());

        MainMenuTests.Do("click buttonBackEdu");
        Assert.True(MainMenuTests.Shown("BackgroundEdu/teacherButton"));
        Assert.False(MainMenuTests.Shown("ButtonLessons"));
        MainMenuTests.Do("click teacherButton", "wait 0.5");
        Assert.Equal("Lessons", PageHeader());
    }
}
