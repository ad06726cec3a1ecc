/*
 * Opens the knowledge base at a serialized subject index (its position in GuiKnowledgeBase's
 * contents) when the first UIButton on this object or its children is clicked.
 */
using UnityEngine;

public class GuiOpenKnowledgeBase : MonoBehaviour
{
    [SerializeField]
    private int knowledgeBaseIndex;

    private void Start()
    {
        UIButton button = GetComponentInChildren<UIButton>();
        button.onClick.Add(new EventDelegate(OnClick));
    }

    private void Update()
    {
    }

    private void OnClick()
    {
        SingletonMonoBehaviour<GuiKnowledgeBase>.Instance.Show(knowledgeBaseIndex);
    }
}
