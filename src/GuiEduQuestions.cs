using System.Collections.Generic;
using System.Text;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

/// <summary>
/// The student's task view of the education centre. ShowTask reads a task file (JSON Task from
/// Resources "EduLocalization/EducationCenter/&lt;language&gt;/&lt;task&gt;") and builds its rows in
/// the table: per question a question label and a choice (A/B/C) or free-text row, and at the end
/// the submit row. One question is shown at a time (next/previous), with the progress dots and
/// "Question N" above; the last page is the submit row, which mails the answers to the teacher
/// through SoapSendMail. Answers are kept per task in PlayerPrefs, so progress survives restarts.
/// </summary>
public class GuiEduQuestions : MonoBehaviour
{
    /// <summary>
    /// Each task's answers are saved under this prefix plus the task file name, as JSON.
    /// </summary>
    private const string AnswersKeyPrefix = "EduTaskAnswers_";
    /// <summary>
    /// PlayerPrefs cannot list its keys, so the saved task names are kept here, separated by ';',
    /// for OnClickReset to delete.
    /// </summary>
    private const string SavedTasksKey = "EduTaskAnswerNames";
    private const string TaskFolder = "EduLocalization/EducationCenter/";

    public UILabel questionNumberText;
    public UITable table;

    [SerializeField]
    private GameObject questionLabelPrefab;
    [SerializeField]
    private GameObject choiceWidgetPrefab;
    [SerializeField]
    private GameObject freetextWidgetPrefab;
    [SerializeField]
    private GameObject submitWidgetPrefab;
    [SerializeField]
    private GuiChoiceProgress choiceProgress;
    [SerializeField]
    private SoapSendMail soapSendMail;
    [SerializeField]
    private UIButton buttonNextQuestion;
    [SerializeField]
    private UIButton buttonPreviousQuestion;
    [SerializeField]
    private int rowWidth = 1179;

    private bool showStudentSplash;
    private bool showTeacherSplash;

    private string currentTask;
    private Task task;
    private List<GuiAnswer> answers = new List<GuiAnswer>();
    /// <summary>
    /// Per question its label row and its answer row; the submit row comes last.
    /// </summary>
    private List<GameObject[]> questionRows = new List<GameObject[]>();
    private GameObject submitRow;
    private int currentPage;

    /// <summary>
    /// Set when the answers are reset; the student button then shows its splash again.
    /// </summary>
    public bool ShowStudentSplash
    {
        get { return showStudentSplash; }
        set { showStudentSplash = value; }
    }

    public bool ShowTeacherSplash
    {
        get { return showTeacherSplash; }
        set { showTeacherSplash = value; }
    }

    private void Start()
    {
        if (buttonNextQuestion != null)
        {
            buttonNextQuestion.onClick.Add(new EventDelegate(OnClickNextQuestion));
        }
        if (buttonPreviousQuestion != null)
        {
            buttonPreviousQuestion.onClick.Add(new EventDelegate(OnClickPreviousQuestion));
        }
    }

    private void OnDisable()
    {
        // Reads the question on screen into answers before storing, so an open task keeps its
        // progress when the panel closes.
        SaveAnswers();
    }

    #region Tasks

    public void ShowTask(string taskFileName)
    {
        // Must run before ClearRows: SaveAnswers reads the answer row on screen, and ClearRows
        // destroys it.
        SaveAnswers();
        ClearRows();

        task = LoadTask(taskFileName);
        // A task that fails to load leaves currentTask null, so SaveAnswers and TaskProgress
        // ignore it. Its rows are already cleared.
        if (task == null || task.Questions == null)
        {
            Debug.LogWarning("GuiEduQuestions: no task file " + taskFileName);
            currentTask = null;
            return;
        }
        currentTask = taskFileName;
        // LoadAnswers returns exactly one entry per question, so answers[i] is valid in the loop
        // below.
        answers = LoadAnswers(taskFileName, task.Questions.Count);

        for (int i = 0; i < task.Questions.Count; i++)
        {
            Question question = task.Questions[i];
            GameObject label = AddRow(questionLabelPrefab, i, "a Question");
            UILabel questionLabel = RowComponent<UILabel>(label);
            questionLabel.text = (i + 1) + ". " + question.question;
            questionLabel.width = rowWidth;

            GameObject answerRow;
            if (IsChoice(question))
            {
                answerRow = AddRow(choiceWidgetPrefab, i, "b Choice");
                RowComponent<GuiChoiceWidget>(answerRow).SetupChoice(i, question.choice, rowWidth, answers[i]);
            }
            else
            {
                answerRow = AddRow(freetextWidgetPrefab, i, "b Freetext");
                RowComponent<GuiFreetextWidget>(answerRow).SetupChoice(rowWidth, answers[i]);
            }
            // Entry i of questionRows is question i and also page i.
            questionRows.Add(new GameObject[] { label, answerRow });
        }

        // The index equals the question count and the kind starts with "c", so the submit row
        // sorts after every question. With 3 questions the rows are 000..002 and the submit row is
        // "003 c Submit".
        submitRow = AddRow(submitWidgetPrefab, task.Questions.Count, "c Submit");
        RowComponent<GuiSubmitAnswerWidget>(submitRow).SetupChoice(rowWidth);
        UIButton submitButton = submitRow.GetComponentInChildren<UIButton>();
        // The row's button may sit on a child; if there is none, a button is added to the row
        // itself.
        if (submitButton == null)
        {
            submitButton = submitRow.AddComponent<UIButton>();
        }
        submitButton.onClick.Add(new EventDelegate(OnClickSubmitAnswers));

        ShowPage(0);
    }

    /// <summary>
    /// Share of the task's questions that have an answer (0 when it was never opened).
    /// </summary>
    public float TaskProgress(string taskFileName)
    {
        List<GuiAnswer> list;
        if (taskFileName == currentTask && task != null)
        {
            // For the task on screen, the visible answer is read first so that it counts.
            ReadShownAnswer();
            list = answers;
        }
        else
        {
            TaskAnswer saved = ReadSaved(taskFileName);
            list = saved != null ? saved.answers : null;
        }
        if (list == null || list.Count == 0)
        {
            return 0f;
        }
        int answered = 0;
        foreach (GuiAnswer answer in list)
        {
            if (IsAnswered(answer))
            {
                answered++;
            }
        }
        // For example, 3 answered of 4 gives 0.75.
        return answered / (float)list.Count;
    }

    public void SaveAnswers()
    {
        if (currentTask == null || task == null)
        {
            return;
        }
        ReadShownAnswer();
        TaskAnswer taskAnswer = new TaskAnswer();
        taskAnswer.taskName = currentTask;
        // This is the live list, not a copy; it is only serialized below.
        taskAnswer.answers = answers;
        PlayerPrefs.SetString(AnswersKeyPrefix + currentTask, JsonWriter.Serialize(taskAnswer));

        string names = PlayerPrefs.GetString(SavedTasksKey, string.Empty);
        // The first name is stored without a separator; every name is listed once.
        if (!new List<string>(names.Split(';')).Contains(currentTask))
        {
            PlayerPrefs.SetString(SavedTasksKey, names.Length == 0 ? currentTask : names + ";" + currentTask);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The education centre's reset button: forgets every saved answer and shows the welcome
    /// splashes again.
    /// </summary>
    public void OnClickReset()
    {
        string names = PlayerPrefs.GetString(SavedTasksKey, string.Empty);
        foreach (string name in names.Split(';'))
        {
            // Splitting an empty list yields one empty name, which is skipped.
            if (name.Length > 0)
            {
                PlayerPrefs.DeleteKey(AnswersKeyPrefix + name);
            }
        }
        PlayerPrefs.DeleteKey(SavedTasksKey);
        PlayerPrefs.Save();

        ClearRows();
        currentTask = null;
        task = null;
        answers = new List<GuiAnswer>();
        showStudentSplash = true;
        showTeacherSplash = true;
    }

    private static Task LoadTask(string taskFileName)
    {
        TextAsset asset = Resources.Load<TextAsset>(TaskFolder + LocalizationController.CurrentLanguage + "/" + taskFileName);
        if (asset == null)
        {
            // Falls back to the English file when the current language has none.
            asset = Resources.Load<TextAsset>(TaskFolder + "English/" + taskFileName);
        }
        return asset != null ? JsonReader.Deserialize<Task>(asset.text) : null;
    }

    private static TaskAnswer ReadSaved(string taskFileName)
    {
        string json = PlayerPrefs.GetString(AnswersKeyPrefix + taskFileName, string.Empty);
        if (json.Length == 0)
        {
            return null;
        }
        // Unreadable saved answers count as none, so the task starts empty instead of failing.
        try
        {
            return JsonReader.Deserialize<TaskAnswer>(json);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("GuiEduQuestions: saved answers of " + taskFileName + " unreadable: " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// The saved answers, one per question (questions added to the file since start empty).
    /// </summary>
    private static List<GuiAnswer> LoadAnswers(string taskFileName, int count)
    {
        TaskAnswer saved = ReadSaved(taskFileName);
        List<GuiAnswer> list = saved != null && saved.answers != null ? saved.answers : new List<GuiAnswer>();
        // Saved answers are fitted to the file's question count. 5 saved answers for 3 questions
        // drops the last 2; 2 saved answers for 4 questions adds 2 empty ones.
        if (list.Count > count)
        {
            list.RemoveRange(count, list.Count - count);
        }
        while (list.Count < count)
        {
            list.Add(new GuiAnswer());
        }
        // After this loop no entry and no textAnswer is null. -1 means no choice.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null)
            {
                list[i] = new GuiAnswer();
            }
            if (list[i].textAnswer == null)
            {
                list[i].textAnswer = string.Empty;
            }
            // Choice rows have the options A, B and C only.
            if (list[i].choiceId < -1 || list[i].choiceId > 2)
            {
                list[i].choiceId = -1;
            }
        }
        return list;
    }

    private static bool IsChoice(Question question)
    {
        // A type containing "free", in any case, forces a free-text row even when options are
        // given.
        if (question.type != null && question.type.ToLowerInvariant().Contains("free"))
        {
            return false;
        }
        // Otherwise a choice row needs at least three options, which is what keeps choiceId 0..2
        // in range for question.choice.
        return question.choice != null && question.choice.Length >= 3;
    }

    private static bool IsAnswered(GuiAnswer answer)
    {
        // An answer counts when an option is picked or the text is not empty.
        return answer != null && (answer.choiceId >= 0 || !string.IsNullOrEmpty(answer.textAnswer));
    }

    #endregion

    #region Pages

    public void OnClickNextQuestion()
    {
        ShowPage(currentPage + 1);
    }

    public void OnClickPreviousQuestion()
    {
        ShowPage(currentPage - 1);
    }

    /// <summary>
    /// Pages 0..n-1 are the questions, page n the submit row.
    /// </summary>
    private void ShowPage(int page)
    {
        if (task == null)
        {
            return;
        }
        // Read before hiding: an inactive toggle no longer reports its group's choice.
        ReadShownAnswer();

        int count = questionRows.Count;
        // With 3 questions the pages are 0..3, and page 3 is the submit row. Clicks beyond either
        // end stay on the first or last page.
        currentPage = Mathf.Clamp(page, 0, count);
        for (int i = 0; i < count; i++)
        {
            foreach (GameObject row in questionRows[i])
            {
                row.SetActive(i == currentPage);
            }
        }
        submitRow.SetActive(currentPage == count);

        if (buttonPreviousQuestion != null)
        {
            buttonPreviousQuestion.isEnabled = currentPage > 0;
        }
        if (buttonNextQuestion != null)
        {
            buttonNextQuestion.isEnabled = currentPage < count;
        }
        questionNumberText.text = currentPage < count
            ? Local.STR["EduCenterQuestion"] + " " + (currentPage + 1)
            : Local.STR["EduCenterSubmitAnswerButton"];
        // The table is laid out again after rows are shown or hidden.
        table.Reposition();
        if (choiceProgress != null)
        {
            choiceProgress.ShowCurrentProgress(currentPage, count);
        }
    }

    /// <summary>
    /// Copies the answer of the question on screen into answers.
    /// </summary>
    private void ReadShownAnswer()
    {
        if (task == null || currentPage < 0 || currentPage >= questionRows.Count)
        {
            return;
        }
        // Index 1 is the answer row; index 0 is the question label.
        GameObject row = questionRows[currentPage][1];
        // Only a visible row is read. Hidden questions keep the value already stored in answers.
        if (row == null || !row.activeInHierarchy)
        {
            return;
        }
        GuiAnswer answer = answers[currentPage];
        GuiChoiceWidget choice = row.GetComponent<GuiChoiceWidget>();
        if (choice != null)
        {
            answer.choiceId = choice.SelectedId;
            return;
        }
        UIInput input = row.GetComponentInChildren<UIInput>();
        if (input != null)
        {
            string text = input.value.Trim();
            // The prompt text is not an answer.
            answer.textAnswer = text == Local.STR["EduFreeText"] ? string.Empty : text;
        }
    }

    private GameObject AddRow(GameObject prefab, int index, string kind)
    {
        GameObject row = NGUITools.AddChild(table.gameObject, prefab);
        // UITable orders its rows by name.
        row.name = index.ToString("000") + " " + kind;
        return row;
    }

    private static T RowComponent<T>(GameObject row) where T : Component
    {
        T component = row.GetComponent<T>();
        if (component == null)
        {
            component = row.AddComponent<T>();
        }
        return component;
    }

    private void ClearRows()
    {
        foreach (GameObject[] rows in questionRows)
        {
            foreach (GameObject row in rows)
            {
                if (row != null)
                {
                    // Destroy would wait until the end of the frame. Meanwhile the new rows'
                    // Reposition in ShowPage would still lay out the old rows.
                    DestroyImmediate(row);
                }
            }
        }
        questionRows.Clear();
        if (submitRow != null)
        {
            DestroyImmediate(submitRow);
        }
        submitRow = null;
        currentPage = 0;
    }

    #endregion

    #region Submit

    /// <summary>
    /// Remembers the names and addresses typed on the submit row and mails the answers to the
    /// teacher, with the student in copy.
    /// </summary>
    public void OnClickSubmitAnswers()
    {
        if (task == null || submitRow == null)
        {
            return;
        }
        // Answers are stored even if the mail is not sent below.
        SaveAnswers();

        string studentName;
        string studentEmail;
        string teacherEmail;
        ReadSubmitFields(out studentName, out studentEmail, out teacherEmail);
        // An unchanged prompt counts as no name.
        if (studentName == Local.STR["EduStudentName"])
        {
            studentName = string.Empty;
        }
        // Without a usable teacher address nothing is remembered or sent.
        if (!IsEmail(teacherEmail))
        {
            Debug.LogWarning("GuiEduQuestions: no valid teacher e-mail, answers not sent.");
            return;
        }
        if (!IsEmail(studentEmail))
        {
            // An invalid student address leaves both the copy and the sender empty.
            studentEmail = string.Empty;
        }
        // These keys are outside the per-task answers, so OnClickReset keeps them.
        PlayerPrefs.SetString("studentName", studentName);
        PlayerPrefs.SetString("studentEmail", studentEmail);
        PlayerPrefs.SetString("teacherEmail", teacherEmail);
        PlayerPrefs.Save();

        EmailContainer mail = new EmailContainer();
        mail.receiverAddress = teacherEmail;
        mail.ccAddress = studentEmail;
        mail.senderAddress = studentEmail;
        mail.senderName = studentName;
        mail.emailSubject = studentName + " - " + currentTask;
        mail.emailContent = AnswersText(studentName);

        if (soapSendMail == null)
        {
            soapSendMail = gameObject.AddComponent<SoapSendMail>();
        }
        soapSendMail.SendMail(mail);
        Debug.Log("GuiEduQuestions: answers of " + currentTask + " sent to " + teacherEmail);
    }

    private string AnswersText(string studentName)
    {
        StringBuilder text = new StringBuilder();
        // The header is the student's name, the task, then a blank line.
        text.Append(studentName).Append('\n').Append(currentTask).Append("\n\n");
        for (int i = 0; i < task.Questions.Count; i++)
        {
            Question question = task.Questions[i];
            GuiAnswer answer = answers[i];
            text.Append(Local.STR["EduCenterQuestion"]).Append(' ').Append(i + 1).Append(": ").Append(question.question).Append('\n');
            if (IsChoice(question))
            {
                if (answer.choiceId >= 0)
                {
                    // choiceId 1 is written as "B. " followed by the second option.
                    text.Append((char)('A' + answer.choiceId)).Append(". ").Append(question.choice[answer.choiceId]);
                }
                else
                {
                    text.Append('-');
                }
                if (!string.IsNullOrEmpty(question.answer))
                {
                    // The task file's expected answer follows in parentheses, for the teacher.
                    text.Append("  (").Append(question.answer).Append(')');
                }
            }
            else
            {
                text.Append(string.IsNullOrEmpty(answer.textAnswer) ? "-" : answer.textAnswer);
            }
            text.Append("\n\n");
        }
        return text.ToString();
    }

    /// <summary>
    /// The submit row's inputs: the student's name, the student's and the teacher's e-mail, found by
    /// their names, else in their order on the row.
    /// </summary>
    private void ReadSubmitFields(out string studentName, out string studentEmail, out string teacherEmail)
    {
        // Inactive inputs are included, so hidden fields are still found.
        UIInput[] inputs = submitRow.GetComponentsInChildren<UIInput>(true);
        studentName = studentEmail = teacherEmail = null;
        foreach (UIInput input in inputs)
        {
            string n = input.name.ToLowerInvariant();
            // "teacher" is tested first so that a teacher mail field is not taken for the
            // student's.
            if (n.Contains("teacher"))
            {
                teacherEmail = input.value.Trim();
            }
            else if (n.Contains("email") || n.Contains("mail"))
            {
                studentEmail = input.value.Trim();
            }
            else if (n.Contains("name") || n.Contains("student"))
            {
                studentName = input.value.Trim();
            }
        }
        // Fields without a matching name fall back to position: 0 is the name, 1 the student mail,
        // 2 the teacher mail.
        if (studentName == null && inputs.Length > 0)
        {
            studentName = inputs[0].value.Trim();
        }
        if (studentEmail == null && inputs.Length > 1)
        {
            studentEmail = inputs[1].value.Trim();
        }
        if (teacherEmail == null && inputs.Length > 2)
        {
            teacherEmail = inputs[2].value.Trim();
        }
        studentName = studentName ?? string.Empty;
        studentEmail = studentEmail ?? string.Empty;
        teacherEmail = teacherEmail ?? string.Empty;
    }

    private static bool IsEmail(string address)
    {
        int at = address.IndexOf('@');
        // The first '@' must be neither the first nor the last character, and the address may
        // contain no space. "a@b" passes; "@b", "a@" and "" fail.
        return at > 0 && at < address.Length - 1 && address.IndexOf(' ') < 0;
    }

    #endregion
}
