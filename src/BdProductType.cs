/*
 * Enumeration of four product kinds, with fixed values 0 to 3.
 */
using UnityEngine;

public enum BdProductType
{
    Crop = 0,
    Wood = 1,
    Stock = 2,
    Stone = 3,
}
