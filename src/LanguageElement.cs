/*
 * One entry in the language picker: a click hands the entry to LanguageControler, and SetActive or
 * SetInActive set status and drive the Animator's Lighting flag together.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LanguageElement : MonoBehaviour
{

    public LanguageName language;
    public string name;
    
    public Text label;
    public Image image;

    public bool status = true;

    private Animator animator;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }


    public void SetActive()
    {       
        status = true;
        animator.SetBool("Lighting", true);
    }

    public void SetInActive()
    {
        status = false;
        animator.SetBool("Lighting", false);
    }

    /// <summary>
    /// Swaps underscores for hyphens, so a member named pt_BR gives pt-BR.
    /// </summary>
    public string GetLanguage()
    {
        return language.ToString().Replace('_','-');
    }

    public void OnClick()
    {
        LanguageControler.Instance.SetLanguage(this);
    }
}
