/*
 * Closes the generic ReorderableList over AudioMixerGroup so that a non-generic, serializable type
 * exists.
 */
using System;
using GarnoNo;
using UnityEngine;
using UnityEngine.Audio;

[Serializable]
public class ReorderableList_AudioMixerGroup : ReorderableList<AudioMixerGroup>
{
}
