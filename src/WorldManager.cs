/*
 * Keeps four map tiles in a 2×2 grid around the player by leapfrogging. When the player passes
 * beyond a column or row, the opposite column or row is moved across. The references are then
 * swapped so that l and r still name the left and right columns, and 1 and 2 the lower and upper
 * rows. A newly moved tile can receive a recycled rock, at most once per 20 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldManager : MonoBehaviour
{
   public Transform l1;
   public Transform l2;
   public Transform r1;
   public Transform r2;
   private Transform player;

   void Start()
   {
      player = FindObjectOfType<Player>().transform;
   }

   /// <summary>
   /// 规定：
   /// l总是左边的地图 r总是右边的地图
   /// 
   /// </summary>
   void Update()
   {
      if(player == null) return;
      
      rockTimer += Time.deltaTime;

      //检测地图有无刷新？如何进入。
      //向右出去了
      if (player.position.x > r1.position.x + 1f)
      {
         //把左边的地图推到右边
         l1.Translate(Vector2.right * 20);
         l2.Translate(Vector2.right * 20);

         //石头
         if (rockTimer> 20)
         {
            SpawnRock(l1);
         }

         SwitchHori();
      }
      //向左
      else if(player.position.x < l1.position.x - 1f)
      {
         r1.Translate(Vector2.left * 20);
         r2.Translate(Vector2.left * 20);
         if (rockTimer> 20)
         {
            SpawnRock(r1);
         }
         SwitchHori();
      }

      // The horizontal and vertical checks are independent, so both can shift in one frame.
      if (player.position.y > r2.position.y + 1.5f)
      {
         l1.Translate(Vector2.up * 30);
         r1.Translate(Vector2.up * 30);
         
         if (rockTimer > 20)
         {
            SpawnRock(l1);
         }
         
         SwitchVeri();
      }
      else if (player.position.y < r1.position.y - 1.5f)
      {
         l2.Translate(Vector2.down * 30);
         r2.Translate(Vector2.down * 30);
         if (rockTimer > 20)
         {
            SpawnRock(l2);
         }
         
         
         SwitchVeri();
      }
   }

   private void SwitchVeri()
   {
      var temp = l1;
      l1 = l2;
      l2 = temp;
      temp = r1;
      r1 = r2;
      r2 = temp;
   }

   /// <summary>
   /// Starts at 20 so that the first shift can already spawn a rock.
   /// </summary>
   private float rockTimer = 20;
   void SpawnRock(Transform targetMap)
   {
      rockTimer = 0;

      var position = targetMap.position;
      GetRock().transform.position = position;
   }

   private void SwitchHori()
   {
      var temp = l1;
      l1 = r1;
      r1 = temp;
      temp = l2;
      l2 = r2;
      r2 = temp;
   }

   Queue<Rock> rocks = new Queue<Rock>();
   //工厂模式
   private Rock GetRock()
   {
      Rock rock = null; 
      if (rocks.Count > 0)
      {
         rock = rocks.Dequeue();
      }
      else
      {
         rock = Instantiate(ResourceManager.LoadFromResource<GameObject>(LoadedResourceType.Prefab, "Rock"),this.transform).GetComponent<Rock>();
         // The collect callback is wired once, at creation, and reused rocks keep it.
         rock.onCollectAct = CollectRock;
      }
      rock.gameObject.SetActive_Check(true);
      rock.collider2D.enabled = true;
      return rock;
   }

   private void CollectRock(Rock rock)
   {
      rock.gameObject.SetActive_Check(false);
      rocks.Enqueue(rock);
   }
}
