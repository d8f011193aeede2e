/*
 * Entity data holding one icons string, shown with the label 图标.
 */
using MiniFramework;
using UnityEngine;

public class SelectAction : EntityLogic
{
    [Display("图标")]
    public string icons = string.Empty;
}
