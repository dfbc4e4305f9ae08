/*
 * Holds one playable character's asset data: identity fields, sprites, an ability reference, base
 * and maximum values for eight stats, and a level and copy count. Every current stat is computed
 * on read from the level through CalculateStat, using the rarity's max level and growth factor, so
 * changing level, rarity or a base or max value changes all of them at once. Levelling spends
 * copies: CanLevelUp checks both the level cap and the copies held against copiesRequired, and
 * LevelUp spends that cost before raising the level.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewPlayerCharacter", menuName = "Game Data/Player Character")]
public class PlayerCharacter : ScriptableObject
{
    [Header("Datos")]
    public int id;
    public string key;
    public string species;
    public CardRarity rarity;
    public FootballPosition position;
    public string description;

    [Header("Visuales")]
    public Sprite portraitSprite;
    public Sprite characterSprite;
    public Sprite abilitySprite;
    public PlayerVisualsData playerVisualsData;
    public CharAbility ability;

    [Header("Estadísticas base")]
    public float baseShot;
    public float baseSpeed;
    public float baseDribble;
    public float basePass;
    public float baseDefense;
    public float baseStamina;
    public float baseReflexes;
    public float baseReach;

    [Header("Estadísticas máximas")]
    public float maxShot = 20f;
    public float maxSpeed = 20f;
    public float maxDribble = 20f;
    public float maxPass = 20f;
    public float maxDefense = 20f;
    public float maxStamina = 20f;
    public float maxReflexes = 20f;
    public float maxReach = 20f;

    [Header("Progreso")]
    public int level = 1;
    public int copies;

    public int copiesRequired => rarity.GetCopiesRequired(level);

    // Estadísticas según el nivel actual
    public float currentShot => CalculateStat(baseShot, maxShot);
    public float currentSpeed => CalculateStat(baseSpeed, maxSpeed);
    public float currentDribble => CalculateStat(baseDribble, maxDribble);
    public float currentPass => CalculateStat(basePass, maxPass);
    public float currentDefense => CalculateStat(baseDefense, maxDefense);
    public float currentStamina => CalculateStat(baseStamina, maxStamina);
    public float currentReflexes => CalculateStat(baseReflexes, maxReflexes);
    public float currentReach => CalculateStat(baseReach, maxReach);

    private float CalculateStat(float baseValue, float maxValue)
    {
        // Moves from base toward max by (level-1)/(maxLevel-1) raised to the rarity's growth
        // factor, so level 1 gives the base value and the max level gives the max value. For
        // example, base 10, max 20, max level 5, factor 2 and level 3 give (2/4)^2 = 0.25, so
        // 12.5.
        return baseValue + (maxValue - baseValue) * Mathf.Pow((level - 1f) / (rarity.GetMaxLevel() - 1f), rarity.GetGrowthFactor());
    }

    public float GetAverage()
    {
        // Goalkeepers use reflexes and reach in place of defense and stamina, and both branches
        // divide six stats by 6.
        if (position == FootballPosition.Goalkeeper)
        {
            return (currentShot + currentSpeed + currentDribble + currentPass + currentReflexes + currentReach) / 6f;
        }

        return (currentShot + currentSpeed + currentDribble + currentPass + currentDefense + currentStamina) / 6f;
    }

    public bool CanLevelUp()
    {
        return level < rarity.GetMaxLevel() && copies >= copiesRequired;
    }

    public void LevelUp()
    {
        if (!CanLevelUp()) return;

        // copiesRequired depends on level, so the copies are taken at the cost of the level being
        // left, before level is raised.
        copies -= copiesRequired;
        level++;
    }

    // Solo para pruebas: sube de nivel sin gastar copias
    public void LevelUpTest()
    {
        if (level < rarity.GetMaxLevel()) level++;
    }

    public void LevelDown()
    {
        if (level > 1) level--;
    }

    public void AddCopies(int amount)
    {
        copies += amount;
    }

    public void RemoveCopies(int amount)
    {
        // This clamps at zero, while AddCopies has no bound.
        copies = System.Math.Max(0, copies - amount);
    }

    public string GetStatsText()
    {
        // Each stat is floored, so 12.9 shows as 12, and all eight stats are listed whatever the
        // position.
        return $"Tiro: {Mathf.FloorToInt(currentShot)}\n" +
               $"Velocidad: {Mathf.FloorToInt(currentSpeed)}\n" +
               $"Regate: {Mathf.FloorToInt(currentDribble)}\n" +
               $"Pase: {Mathf.FloorToInt(currentPass)}\n" +
               $"Defensa: {Mathf.FloorToInt(currentDefense)}\n" +
               $"Estamina: {Mathf.FloorToInt(currentStamina)}\n" +
               $"Reflejos: {Mathf.FloorToInt(currentReflexes)}\n" +
               $"Alcance: {Mathf.FloorToInt(currentReach)}";
    }
}
