/*
 * Moves the player each frame with an on-screen joystick, only in battle and only while not
 * paused. The last non-zero stick direction is kept in moveV, and the animator runs only while the
 * stick is moved. Init must run before Update, since it finds the joystick and reads the sprite's
 * scale and Animator.
 */
using UnityEngine;

public class PlayerCtrl : MonoBehaviour
{
    public Player player;
    
    DynamicJoystick _dynamicJoystick;
    /// <summary>
    /// Starts pointing right until the stick is first moved.
    /// </summary>
    public Vector2 moveV { get; set; } = Vector2.right;
    private Animator anim;
    private float oriScale;

    void Update()
    {
        if (Singleton<GameManager>.Instance.isPause)
            return;
        if (Singleton<GameManager>.Instance.gameStat != GameStat.Battle)
            return;
        var x = _dynamicJoystick.Horizontal;
        var y = _dynamicJoystick.Vertical;;

        var dir = new Vector2(x, y);        // 移动的向量
        var moveFactor = dir == Vector2.zero ? 0 : 1;     //动画
        //删掉此句代码，可以关闭自动朝向
        if (moveFactor > 0)
        {
            moveV = dir.normalized;
        }
        // An animator speed of 0 freezes the animation while idle.
        anim.speed = moveFactor;
        // moveFactor 0 stops movement; otherwise the player moves GetMS() units per second along
        // moveV.
        transform.Translate(moveV * moveFactor * FunctionScript.GetMS() * Time.deltaTime);
        
        //图像朝向
        Facing(x);
    }
    
    
    private void Facing(float f)
    {
        if (f == 0)
            return;
        // Keeps the sprite's size from oriScale and flips only its sign, so moving right (x > 0)
        // gives -oriScale.
        player.spriteRenderer.transform.localScale = player.spriteRenderer.transform.localScale.WithV3(x: Mathf.Sign(-f)*oriScale);
    }

    public void Init()
    {
        _dynamicJoystick = FindObjectOfType<DynamicJoystick>();
        oriScale = player.spriteRenderer.transform.localScale.x;
        anim = player.spriteRenderer.GetComponent<Animator>();
    }
}
