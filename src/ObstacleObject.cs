using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A figure: a falling ball's touch takes 1 from its weight, and at 0 it goes with a point. A Ball
/// figure instead gives one more ball and releases an extra ball from where it stood.
/// </summary>
public class ObstacleObject : MonoBehaviour
{
    public ObstacleObjectType obstacleObjectType;
    public int rowIndex;
    public int weight;

    /// <summary>
    /// Each new weighted figure takes the next colour of the palette.
    /// </summary>
    public void UpdateWeight(int weight)
    {
        this.weight = weight;
        GetComponent<Text>().text = weight.ToString();
        GetComponent<SpriteRenderer>().color = FigureColors.GetNextColor();
    }

    public void SetPosition(Vector2 position)
    {
        transform.position = position;
    }

    private void oncompleteLiftUpAnim()
    {
        SetPosition(transform.position);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag != "BallFall")
        {
            return;
        }

        if (obstacleObjectType == ObstacleObjectType.Ball)
        {
            GameManager.Instance.AddCountBallFall();
            GameManager.Instance.ShootBallFall2(transform.position);
        }
        else
        {
            weight--;
            GetComponent<Text>().text = weight.ToString();
            if (weight > 0)
            {
                return;
            }
        }

        GameManager.Instance.RemoveFromAllFigures(this);
        Destroy(gameObject);
    }
}
