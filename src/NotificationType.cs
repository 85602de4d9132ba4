/*
 * Lists the kinds of notification: achievement unlocked, achievement progress and high score.
 */
using UnityEngine;

public enum NotificationType
{
	ACHIEVEMENT_UNLOCKED,
	ACHIEVEMENT_PROGRESS,
	HIGH_SCORE,
}
