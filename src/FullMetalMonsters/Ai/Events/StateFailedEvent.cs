/*
 * Marker event that sends a failing bot state back to goal selection.
 */
namespace FullMetalMonsters.Ai.Events
{
	class StateFailedEvent
	{
	}
}
