/*
 * In Awake, turns a box-collider ladder into layered triggers. It adds a GroundTrigger2D child at
 * the top, puts its own box as a trigger on the Ladders layer, and adds three edge-collider
 * children. Those children sit on the LadderTops, LadderSpines and LadderBottoms layers and mark
 * the top edge, the vertical center line and the bottom edge.
 */
using UnityEngine;

/// <summary>
/// 會產生梯子觸發器，並且會判斷梯子狀態的類別
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class LadderTrigger2D : MonoBehaviour
{
    private void Awake()
    {
        CreateLadderTrigger();
    }

    private void CreateLadderTrigger()
    {
        GameObject ladderTopGround = new GameObject("LadderTopGround");
        // GroundTrigger2D resets this layer every frame, switching between Ground and Default.
        ladderTopGround.layer = LayerMask.NameToLayer("Ground");
        ladderTopGround.AddComponent<GroundTrigger2D>();
        ladderTopGround.transform.parent = gameObject.transform;
        ladderTopGround.transform.position = transform.position;

        BoxCollider2D bc2d = GetComponent<BoxCollider2D>();
        bc2d.isTrigger = true;

        GameObject ladderTop = new GameObject("LadderTop-EdgeColliders");
        GameObject ladderSpine = new GameObject("LadderSpine-EdgeColliders");
        GameObject ladderBottom = new GameObject("LadderBottom-EdgeColliders");

        ladderTop.layer = Layer.LadderTops;
        ladderSpine.layer = Layer.LadderSpines;
        ladderBottom.layer = Layer.LadderBottoms;

        gameObject.layer = Layer.Ladders;

        ladderTop.transform.parent = gameObject.transform;
        ladderSpine.transform.parent = gameObject.transform;
        ladderBottom.transform.parent = gameObject.transform;

        // The bounds treat the pivot as the box's top-left corner and ignore the collider's
        // offset. For example, position (100,200) with size (16,64) gives x 100 to 116, y 136 to
        // 200, and middleX 108.
        float minX = transform.position.x;
        float maxX = transform.position.x + bc2d.size.x;
        float minY = transform.position.y - bc2d.size.y;
        float maxY = transform.position.y;
        float middleX = minX + (maxX - minX) * 0.5f;

        EdgeCollider2D ecLadderTop = ladderTop.AddComponent<EdgeCollider2D>();
        ecLadderTop.isTrigger = true;
        // The children are created at the world origin and keep that world position when parented.
        // So these points, though local to each child, fall at the computed world coordinates.
        ecLadderTop.points = new [] {
            new Vector2(minX, maxY), 
            new Vector2(maxX, maxY)
        };

        EdgeCollider2D ecLadderSpine = ladderSpine.AddComponent<EdgeCollider2D>();
        ecLadderSpine.isTrigger = true;
        ecLadderSpine.points = new [] {
            new Vector2(middleX, minY),
            new Vector2(middleX, maxY)
        };

        // The bottom edge mirrors the top edge at minY, the same width.
        EdgeCollider2D ecLadderBottom = ladderBottom.AddComponent<EdgeCollider2D>();
        ecLadderBottom.isTrigger = true;
        ecLadderBottom.points = new [] {
            new Vector2(minX, minY),
            new Vector2(maxX, minY)
        };
    }
}
