/*
 * Turns taps on 3D colliders into Doozy game events. It subscribes to InputController's tapped
 * event in Start and unsubscribes in OnDestroy. A tap raycasts from the main camera, and the hit
 * collider's object name picks the event to send.
 */
using UnityEngine;
using Core.Input;
using Core.Utilities;
using Doozy.Engine;

public class Touch3DColliderCenter: MonoBehaviour
{
    void Start()
    {
        // If no InputController exists yet at Start, this component never receives taps.
        if (Singleton<InputController>.instanceExists)
        {
            Singleton<InputController>.instance.tapped += OnTapped;
        }
    }

    private void OnDestroy()
    {
        // Skips unsubscribing when the singleton is already gone, for example during scene
        // teardown.
        if (!Singleton<InputController>.instanceExists)
        {
            return;
        }
        Singleton<InputController>.instance.tapped -= OnTapped;
    }

    public void OnTapped(PointerActionInfo pointer)
    {
        // Taps that began over UI are ignored so they do not also select scene objects.
        if (pointer.startedOverUI)
        {
            return;
        }
        RaycastHit info;

        // Uses only the first collider hit by the ray.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(pointer.currentPosition), out info))
        {
            var touchTargetName = info.collider.gameObject.name;
            
            Debug.Log( name + " 点击了：：" + touchTargetName );

            // Branches are tested in order and the first matching prefix wins.
            if ( touchTargetName.StartsWith( "汽车" ) ||
                touchTargetName.StartsWith( "汉堡" ) ||
                touchTargetName.StartsWith( "超市" ) ||
                touchTargetName.StartsWith( "加油" ) ||
                touchTargetName.StartsWith( "火车" ) ||
                touchTargetName.StartsWith( "甜品店" ) ||
                touchTargetName.StartsWith( "游戏" ) || 
                touchTargetName.StartsWith( "餐饮" ) ||
                touchTargetName.StartsWith("衣服") ||
                touchTargetName.StartsWith( "披萨" ) ||
                touchTargetName.StartsWith( "快递" ) ||
                touchTargetName.StartsWith( "珠宝" ) ||
                touchTargetName.StartsWith( "免税" ) ||
                touchTargetName.StartsWith( "机场" ) ||
                touchTargetName.StartsWith( "海洋" ) ||
                touchTargetName.StartsWith("jiayou") ||
                touchTargetName.StartsWith("加油"))
            {
                GameEventMessage.SendEvent("GoTo LvUpFacility", info.collider.gameObject);
            }
            else if (touchTargetName.StartsWith("停车"))
            {
                GameEventMessage.SendEvent("GoTo Park", info.collider.gameObject);
            }
            else if (touchTargetName.StartsWith("售票") ||
                touchTargetName.StartsWith("安检") ||
                touchTargetName.StartsWith("检票") ||
                touchTargetName.StartsWith("WC"))
            {
                GameEventMessage.SendEvent("GoTo LvUpBuilding", info.collider.gameObject);
            }
            else if ( touchTargetName.Contains( "售货" ) || touchTargetName.StartsWith("Express"))
            {
                // The hit object must carry a GetFreeMoney component; its configID becomes part of
                // the event name.
                GameEventMessage.SendEvent( "GetFreeMoney_" + info.collider.gameObject.GetComponent<GetFreeMoney>().configID );
            }
            else if (touchTargetName.StartsWith("VIP车"))
            {
                GameEventMessage.SendEvent( "ShowVIPCarUI" );
            }
            else if (touchTargetName.StartsWith("VIP土豪"))
            {
                GameEventMessage.SendEvent( "ShowVIPTuhaoUI" );
            }
            else if ( touchTargetName.StartsWith("+HAO"))
            {
                GameEventMessage.SendEvent( "GoTo Facility", info.collider.gameObject );
            }
        }
    }
}
