/*
 * Copies EnemyBoss's ground-pound and main-weapon flags into Animator bools, and exposes a trigger
 * for the shoot animation.
 */
using UnityEngine;

public class BombBearAnimationManager : AnimationManager {
    private bool isGroundPounding;
    private bool holdingCannon;

    private EnemyBoss bombBearController;

    protected override void StartSetUp() {
        base.StartSetUp();
        bombBearController = GetComponent<EnemyBoss>();
    }

    protected override void UpdateBools() {
        base.UpdateBools();
        // The cached copies mean SetBool runs only when a flag changes. Without an EnemyBoss,
        // nothing is copied.
        if(bombBearController != null) {
            if (isGroundPounding != bombBearController.isGroundPounding) {
                isGroundPounding = bombBearController.isGroundPounding;
                m_Animator.SetBool("isGroundPounding", isGroundPounding);
            }
            if(holdingCannon != bombBearController.hasMainWeapon) {
                holdingCannon = bombBearController.hasMainWeapon;
                m_Animator.SetBool("holdingCannon", holdingCannon);
            }
        }
    }

    public void TriggerShootAnimation() {
        m_Animator.SetTrigger("Shoot");
    }
}
