public enum eCharacterAbility
{
    /// <summary>
    /// NONE is 0, so a default-initialized field reads as having no ability.
    /// </summary>
    NONE = 0,
    /// <summary>
    /// Deals damage to the opponent
    /// </summary>
    DAMAGE = 1,
    /// <summary>
    /// Deals damage to the Opponent and modifies its Tier-2-Tier multiplier
    /// </summary>
    DAMAGE_T2T = 2,
    /// <summary>
    /// Deals damage to the Opponent Holding the character charging more damage on release
    /// </summary>
    DAMAGE_CHARGE = 3,
    /// <summary>
    /// Play Something from the Special Moves
    /// This ability requires attribute: ModifierObjs that will be updated after playing a move from the slot
    /// Example: TripleH or RondaRousey, to add a New stun move
    /// </summary>
    DAMAGE_SPECIAL = 4,
    /// <summary>
    /// Deals damage to the Opponent while playing Signature Moves
    /// </summary>
    DAMAGE_SIGNATURE = 5,
    /// <summary>
    /// Increments the energy of the character
    /// </summary>
    ENERGY_GAIN = 6,
    /// <summary>
    /// Increments the energy of the character, when the opponent plays a taunt
    /// </summary>
    ENERGY_GAIN_TAUNT = 7,
    /// <summary>
    /// Increments the energy of the character for anything requiring Energy from both sides, e.g. Revevrse
    /// </summary>
    ENERGY_GAIN_ALL = 8,
    /// <summary>
    /// Reduces the energy of the opponent
    /// </summary>
    ENERGY_BLEED = 9,
    /// <summary>
    /// Reduces the energy of the opponent for action requiring Energy from both sides, e.g. Revevrse
    /// </summary>
    ENERGY_BLEED_ALL = 10,
    /// <summary>
    /// Steals energy from the opponent and gives it to caster
    /// </summary>
    ENERGY_STEAL = 11,
    /// <summary>
    /// Doesn't give any points to the caster, it just drains the opponent life at a pace
    /// </summary>
    HEALTH_BLEED = 12,
    /// <summary>
    /// Restores the health of the character
    /// </summary>
    HEALTH_REGEN = 13,
    /// <summary>
    /// Restores the health of the character while playing Signature Moves
    /// </summary>
    HEALTH_REGEN_SIGNATURE = 14,
    /// <summary>
    /// Drains the opponent life and gives it to the caster
    /// </summary>
    HEALTH_STEAL = 15,
    /// <summary>
    /// Reduces the damage of the opponent character
    /// </summary>
    REDUCE_DAMAGE = 16,
    /// <summary>
    /// Reduces the critical rate of the opponent character
    /// </summary>
    REDUCE_CRITICAL_RATE = 17,
    /// <summary>
    /// Reduces the critical damage of the opponent character
    /// </summary>
    REDUCE_CRITICAL_DAMAGE = 18,
    /// <summary>
    /// Reduces the critical rate and damage of the opponent character
    /// </summary>
    REDUCE_CRITICAL_ALL = 19,
    /// <summary>
    /// Reduces the block prevent rate of the opponent character
    /// </summary>
    REDUCE_BLOCK = 20,
    /// <summary>
    /// Improves the critical rate of the character
    /// </summary>
    CRITICAL_RATE = 21,
    /// <summary>
    /// Improves the critical damage of the character
    /// </summary>
    CRITICAL_DAMAGE = 22,
    /// <summary>
    /// Improves the critical rate and damage of the character
    /// </summary>
    CRITICAL_ALL = 23,
    /// <summary>
    /// Grants a Random (Helpful) Buff to the player
    /// </summary>
    RANDOM_BUFF = 24,
    /// <summary>
    /// Applies a Random (harmful) Debuff to the opponent
    /// </summary>
    RANDOM_DEBUFF = 25,
    /// <summary>
    /// Makes the character's Charge moves unblockable
    /// </summary>
    CHARGE_UNBLOCKABLE = 26,
    /// <summary>
    /// Stuns the Opponent when player hits one of the charge moves.
    /// This ability requires attribute: ModifierObjects to be set, which will be played once Activated.
    /// Example: Kevin Owens, Brock Lesnar
    /// </summary>
    STUN = 27,
    /// <summary>
    /// Stuns the Opponent when the opponent is on low health using one of the Stun Moves
    /// This ability requires attribute: ModifierObjects to be set, which will be played once Activated.
    /// Example: TheMiz, SinsukeNakamura
    /// </summary>
    STUN_LOW_HEALTH = 28,
    /// <summary>
    /// Player can Avoid Stun for a period of time
    /// </summary>
    NO_STUN = 29,
    /// <summary>
    /// Player can Avoid Opponent Damage Reduction for a period of time
    /// </summary>
    NO_REDUCE_DAMAGE = 30,
    /// <summary>
    /// Player can Avoid Opponent Energy Bleed for a period of time
    /// </summary>
    NO_ENERGY_BLEED = 31,
    /// <summary>
    /// Player can Avoid Opponent Health Bleed for a period of time
    /// </summary>
    NO_HEALTH_BLEED = 32,
    /// <summary>
    /// Player can Avoid Any Opponent Debuff for a period of time
    /// </summary>
    NO_DEBUFFS = 33,
    /// <summary>
    /// Player can Avoid Any Opponent Buff for a period of time
    /// </summary>
    NO_oBUFFS = 34,
    /// <summary>
    /// Makes the character get pinned early
    /// </summary>
    PIN_EARLY = 35,
    /// <summary>
    /// Makes the character get pin easily
    /// </summary>
    PIN_EASY = 36,
    /// <summary>
    /// Gives the player 1 last chance to flip over the opponent at the end of pin qte
    /// </summary>
    PIN_2_LAST_CHANCE = 37,
    /// <summary>
    /// Prevents the opponent to get 1 last chance to flip over the opponent at the end of pin qte
    /// </summary>
    PIN_NO_LAST_CHANCE = 38,
    /// <summary>
    /// THIS ABILITY IS NOT MENTIONED IN CHAR TRAITS
    /// Prevents the opponent to use any reverse move
    /// </summary>
    NO_REVERSE_ALL = 39,
    /// <summary>
    /// THIS ABILITY IS NOT MENTIONED IN CHAR TRAITS
    /// Prevents the opponent to use any reverse move for charge moves
    /// </summary>
    NO_REVERSE_CHARGE = 40,
    /// <summary>
    /// THIS ABILITY IS NOT MENTIONED IN CHAR TRAITS
    /// Prevents the opponent to use any reverse move for special moves
    /// </summary>
    NO_REVERSE_SPECIAL = 41,
    /// <summary>
    /// THIS ABILITY IS NOT MENTIONED IN CHAR TRAITS
    /// Prevents the opponent to use any reverse move for signature moves
    /// </summary>
    NO_REVERSE_SIGNATURE = 42,
    /// <summary>
    /// When Pin QTE Starts Makes Reverse response event trigger and does Reverse move automatically.
    /// Works for everything (charge - signature)
    /// </summary>
    AUTO_REVERSE_ALL = 43,
    /// <summary>
    /// Gives the player a chance to force a tag. (Sasha Banks to tag with Bayley)
    /// Trigger case: DAMAGE,HEALTH_BLEED,HEALTH_STEAL
    /// </summary>
    HOT_TAG = 44,
    /// <summary>
    /// MAX takes the value 45, one past HOT_TAG; any new ability goes above it so MAX stays the
    /// count plus one.
    /// </summary>
    MAX
}
