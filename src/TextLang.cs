/*
 * Defines a two-member enum; None, listed second, takes implicit value 1.
 */
using UnityEngine;

public enum TextLang
{
    TextLang1,
    None
}
