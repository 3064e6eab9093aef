/*
 * Plain public-field data classes; GenData starts genPosition, level and ea at one.
 */
using UnityEngine;

public class GenData{
	public int order;
	public int charType;
	public int charID;
	public int grade;
	public int genPosition = 1;
	public bool isBoss;
	public int level = 1;
	public int ea = 1;
}

public class TrapGenData{
	public int trapID;
}
