/*
 * Carries game definition data as one string field per category, from constants and store data to
 * challenges, patterns and tutorials, in a serializable class with no logic of its own.
 */
using System;

[Serializable]
public class DefinitionResponse
{
    public string Constants;

    public string StoreData;

    public string InterpolationConstants;

    public string MarkovChains;

    public string Obstacles;

    public string Enemies;

    public string Challenges;

    public string Achievements;

    public string Leveling;

    public string BossSequences;

    public string Boosts;

    public string LootGroups;

    public string Patterns;

    public string PatternDetails;

    public string Tutorials;

    public string ObjectGroups;

    public string EnemyGroups;

    public string HoverEnemyFrequency;
}
