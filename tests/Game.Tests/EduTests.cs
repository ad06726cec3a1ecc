using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The education centre from the main menu (host/Scenes.cs): pages, tasks' progress, mailed answers, the teacher's guide.
/// </summary>
public class EduTests
{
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

    // The student's splash leads to today's programme; the header opens the themes and the glossary.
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
        Assert.Equal("Theme 2", MainMenuTests.Text("theme2Button/Label"));
        MainMenuTests.Do("click theme2Button", "wait 0.5");
        Assert.Equal("Theme 2: Finding oil", PageHeader());
        Assert.False(MainMenuTests.Shown("theme1Button"));

        MainMenuTests.Do("click ButtonGlossary", "wait 0.5");
        Assert.Equal("Glossary", PageHeader());
        Assert.Equal("Licence", MainMenuTests.Text("Page/Table/DoubleColumnLabel(Clone)"));
    }

    // Questions answered through the rows show as progress on the task button, are mailed on
    // the submit row (to the mail stand-in, started here) as typed and outlive a restart; reset forgets them.
    [Fact]
    public void AnsweredQuestionsShowAsProgressOnTheTaskButton()
    {
        string mailDir = Path.Combine(Path.GetTempPath(), "mail-" + Guid.NewGuid().ToString("N"));
        Services.ServiceRoutes.Mail = new Services.MailService(mailDir);
        Services.WebFiles web = MainMenuTests.ServeWebFiles(out int port);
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

    // The teacher's splash left by its Back: Teacher then opens the guide, with no page read yet.
    [Fact]
    public void TeacherSplashBackThenTeacherOpensTheGuide()
    {
        MainMenuTests.StartGame();
        MainMenuTests.Do("click buttonEducationCenter", "click teacherButton", "click buttonBackToStart");
        Assert.Empty(MainMenuTests.ExceptionsDuring(() => MainMenuTests.Do("click teacherButton", "wait 0.5")));
        Assert.True(MainMenuTests.Shown("ButtonLessons"));
        Assert.False(MainMenuTests.Shown("Page/Table/HeaderLabel(Clone)"));
    }

    // The teacher's splash leads to the guide; the page last read comes back on the next visit.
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
