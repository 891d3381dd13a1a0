using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance;

    /// <summary>
    /// Shared bar for the enemy in a fight, which hides its own.
    /// </summary>
    public Slider EnemyHealthbar;
    public Text ExpText;
    public Text StatusText;

    private void Awake()
    {
        Instance = this;
    }

    public void SetEnemyHealth(float health)
    {
        EnemyHealthbar.value = health;
    }

    public void SetExp()
    {
        ExpText.text = PlayerStats.Exp.ToString();
    }

    public void UpdateStatus()
    {
        StatusText.text = PlayerStats.Status.ToString();
    }
}
