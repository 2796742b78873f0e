/*
 * Builds a new user's starting profile, setting only UserId, stored as the 16-byte array form of
 * the Guid.
 */
using SharedLogicBase.Sources;
using System;

namespace DraviBex.SharedLogic {
    public static class DefaultState {
        public static S.UserProfile CreateDefaultState(Definitions defs, Guid userId) {
            var userProfile = new S.UserProfile();

            userProfile.UserId = userId.ToByteArray();

            return userProfile;
        }


    }
}
